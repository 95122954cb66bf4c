using Zenlanix.Extensions;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UiManagment.PageComponents
{
    /// <summary>
    /// Class to handle the remove button in club panel
    /// </summary>
    public class ClubRemoveButton : MonoBehaviour
    {
        /// <summary>
        /// Remove button on a club stock panel; clicking asks the stock page to remove its panel.
        /// </summary>
        [SerializeField] private Button _removeButton;
        
        private MyStockPageComponent _myStockPageComponent;
        private PanelClubInStock _panelClubInStock;

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_removeButton);
        }

        private void OnDestroy()
        {
            _removeButton.onClick.RemoveListener(RemovePanel);
        }

        /// <summary>
        /// Set delegates to provide reference to the page controller and the carrying game object
        /// We need these variables when removing the panel in the view.
        /// </summary>
        /// <param name="myStockPageComponent"></param>
        /// <param name="panelClubInStock"></param>
        public void SetData(MyStockPageComponent myStockPageComponent, PanelClubInStock panelClubInStock)
        {
            _myStockPageComponent = myStockPageComponent;
            _panelClubInStock = panelClubInStock;
            // Each SetData call adds another listener; calling it twice makes one click remove
            // twice.
            _removeButton.onClick.AddListener(RemovePanel);
        }
        
        /// <summary>
        /// Passing the index value given from the page controller so the colors between the items are not matching
        /// </summary>
        /// <param name="index"></param>
        public void SetSiblingIndex(int index)
        {
            this.transform.SetSiblingIndex(index);
        }
        
        private void RemovePanel()
        {
            _myStockPageComponent.RemoveItemFromTheStock(_panelClubInStock, this);
        }
    }
}
