/*
 * InitializeAsync, run from BaseSubpage's constructor, gets PlayerManagementController from the
 * subpage root and initializes it; the controller must be on the root.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class PlayerManagementSettingsSubpage : BaseSubpage
    {
        private PlayerManagementController _playerManagementController;
        public PlayerManagementSettingsSubpage(GameObject subpage) : base(subpage)
        {

        }

        public override void InitializeAsync()
        {
            _playerManagementController = this.subpage.GetComponent<PlayerManagementController>();
            _playerManagementController.Initialize();
        }
    }
}
