/*
 * Shows or hides the face view's lie, horizontal impact and vertical impact objects from the
 * matching flags in the current club config. The base class decides when this runs and checks
 * these three references on Awake.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UI.Reports.ClubScreen;
using UnityEngine;

namespace UI.Reports.ClubScreen{
    public class ClubFaceViewUpdateListener : ClubViewUpdateListener {
        [SerializeField] private FaceView _faceView = default;

        protected override void UpdateView() {
            var face = _clubConfig.face;
            _faceView.lie.SetActive(face.lie);
            _faceView.hImpact.SetActive(face.hImpact);
            _faceView.vImpact.SetActive(face.vImpact);
        }

        protected override void CheckNullReferences() {
            this.HandleNullChecks(_faceView.lie, _faceView.hImpact, _faceView.vImpact);
        }
    }
}
