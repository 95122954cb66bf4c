/*
 * InitializeAsync, run from BaseSubpage's constructor, gets RoomConfigPanelController from the
 * root, initializes it and exposes it through a public read-only property.
 */
using Settings.Room;
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class RoomConfigSettingsSubpage : BaseSubpage
    {

        /// <summary>
        /// Already set once the constructor returns, because InitializeAsync runs during base
        /// construction.
        /// </summary>
        public RoomConfigPanelController roomConfigPanelController { get; private set; }

        public RoomConfigSettingsSubpage(GameObject subpage) : base(subpage)
        {

        }

        public override void InitializeAsync()
        {
            roomConfigPanelController = this.subpage.GetComponent<RoomConfigPanelController>();
            roomConfigPanelController.Initalize();
        }
    }
}
