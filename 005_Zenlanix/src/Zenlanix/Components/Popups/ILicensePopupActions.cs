/*
 * Show and hide hooks for the license popup, plus Setup taking the no-license actions.
 */
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public interface ILicensePopupActions
    {
        void OnShowLicensePopup();
        void OnHideLicensePopup();

        void Setup(INoLicenseActions noLicenseActions);
    }
}
