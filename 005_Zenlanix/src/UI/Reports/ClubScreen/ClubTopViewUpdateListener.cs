/*
 * Shows or hides the top view's path, push-pull, spin axis and face-to-target objects from the
 * matching club config flags. The base class calls this and checks all four references on Awake.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UI.Reports.ClubScreen;
using UnityEngine;

namespace UI.Reports.ClubScreen{
    public class ClubTopViewUpdateListener : ClubViewUpdateListener {
        [SerializeField] private TopView _topView = default;

        protected override void UpdateView() {
            var top = _clubConfig.top;
            _topView.path.SetActive(top.path);
            _topView.pushPull.SetActive(top.pushPull);
            _topView.spinAxis.SetActive(top.spinAxis);
            _topView.faceToTarget.SetActive(top.faceToTarget);
        }

        protected override void CheckNullReferences() {
            this.HandleNullChecks(_topView.path, _topView.pushPull, _topView.spinAxis, _topView.faceToTarget);
        }
    }
}
