/*
 * InitializeAsync, run from BaseSubpage's constructor, gets DeviceMainComponent from the subpage
 * root and calls its InitializeAsync; the component must be on the root.
 */
using UnityEngine;
using DeviceConnections;

namespace Zenlanix.UiManagment.SubPages
{
    public class DeviceConnectionSettingsSubpage : BaseSubpage
    {
        private DeviceMainComponent deviceMainComponent;
        public DeviceConnectionSettingsSubpage(GameObject subpage) : base(subpage) { }

        public override void InitializeAsync()
        {
            deviceMainComponent = this.subpage.GetComponent<DeviceMainComponent>();
            deviceMainComponent.InitializeAsync();
        }
    }
}
