/*
 * Shows or hides the spin view's spin axis and total spin objects from the matching club config
 * flags. The base class triggers the update and checks both references on Awake.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UI.Reports.ClubScreen;
using UnityEngine;

namespace UI.Reports.ClubScreen{
    public class ClubSpinViewUpdateListener : ClubViewUpdateListener {
        [SerializeField] private SpinView _spinView = default;

        protected override void UpdateView() {
            var spin = _clubConfig.spin;
            _spinView.spinAxis.SetActive(spin.spinAxis);
            _spinView.totalSpin.SetActive(spin.totalSpin);
        }

        protected override void CheckNullReferences() {
            this.HandleNullChecks(_spinView.spinAxis, _spinView.totalSpin);
        }
    }
}
