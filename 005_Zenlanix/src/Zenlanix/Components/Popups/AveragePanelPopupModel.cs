/*
 * Popup model naming its prefab path, kept off the view stack, with the selected parameter
 * defaulting to Carry.
 */
using Zenlanix.UnitDisplay;

namespace Zenlanix.Components.Popups
{
    public class AveragePanelPopupModel : PrefabModelBase
    {
        public ShotParameter ShotParameter = ShotParameter.Carry;
        
        public AveragePanelPopupModel()
        {
            Prefab = "AveragePanel/AveragePanelPopup";
            AddToViewStack = false;
        }
    }
}
