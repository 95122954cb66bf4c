/*
 * Names the license-entry prefab's resource path and keeps it off the view stack.
 */
namespace Zenlanix.Components.Popups
{
    public class EnterLicensePopupModel : PrefabModelBase
    {
        public EnterLicensePopupModel()
        {
            Prefab = "EnterLicense/EnterLicensePopupPrefab";
            AddToViewStack = false;
        }
    }
}
