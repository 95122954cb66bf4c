/*
 * Shows or hides the side view's loft, launch angle, total spin and angle of attack objects from
 * the matching flags in the current club config. The base class calls this and checks the four
 * references on Awake.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UI.Reports.ClubScreen;
using UnityEngine;

namespace UI.Reports.ClubScreen{
    public class ClubSideViewUpdateListener : ClubViewUpdateListener {
        [SerializeField] private SideView _sideView = default;

        protected override void UpdateView() {
            var side = _clubConfig.side;
            _sideView.loft.SetActive(side.loft);
            _sideView.launchAngle.SetActive(side.launchAngle);
            _sideView.totalSpin.SetActive(side.totalSpin);
            _sideView.angleOfAttack.SetActive(side.angleOfAttack);
        }

        protected override void CheckNullReferences() {
            this.HandleNullChecks(_sideView.loft, _sideView.launchAngle, _sideView.totalSpin, _sideView.angleOfAttack);
        }
    }
}
