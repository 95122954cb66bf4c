using Assets.Scripts.SaveDataModels;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UiManagment.PageComponents
{
    /// <summary>
    /// Controller class for the club panel
    /// </summary>
    public class PanelClubInStock : MonoBehaviour
    {
        [SerializeField] private TMP_Text _brandText;
        [SerializeField] private TMP_Text _typeText;
        [SerializeField] private TMP_Text _modelText;
        [SerializeField] private TMP_Text _shaftText;
        [SerializeField] private TMP_Text _handText;
        [SerializeField] private TMP_Text _flexText;
        [SerializeField] private TMP_Text _loftText;
        [SerializeField] private Image[] _panelsBackgrounds;
        
        private InventoryClubModel _inventoryClubModel;
        
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks( _brandText,
                                  _typeText,
                                  _modelText,
                                  _shaftText,
                                  _handText,
                                  _flexText,
                                  _loftText);
            // Background images are checked separately because they are an array.
            ExtensionMethods.HandleNullChecksArray(_panelsBackgrounds);
        }

        /// <summary>
        /// Set game object's data.
        /// </summary>
        /// <param name="inventoryClubModel"></param>
        /// <param name="isOdd"></param>
        public void SetData(InventoryClubModel inventoryClubModel, bool isOdd)
        {
            _inventoryClubModel = inventoryClubModel;
            SetPanelColor(isOdd);
            SetTextValues(inventoryClubModel);
        }
        
        /// <summary>
        /// Set the colors odd numbered panels one of them using the tween colors, the other just lower part an image
        /// Disable the colored panel if it's even numbered game object
        /// </summary>
        /// <param name="isOdd"></param>
        public void SetPanelColor(bool isOdd)
        {
            foreach (var t in _panelsBackgrounds)
            {
                t.enabled = isOdd;
            }
        }
        
        /// <summary>
        /// Getter for game object transform
        /// </summary>
        /// <returns></returns>
        public Transform GetPanelTransform()
        {
            return this.transform;
        }
        
        /// <summary>
        /// Getter for the game object's data
        /// </summary>
        /// <returns></returns>
        public InventoryClubModel GetPanelData()
        {
            return _inventoryClubModel;
        }
        
        /// <summary>
        /// Getter to return the sibling index of the game object
        /// </summary>
        /// <returns></returns>
        public int GetSiblingIndex()
        {
            return transform.GetSiblingIndex();
        }
        
        /// <summary>
        /// Set text values on text component that are in game object
        /// </summary>
        /// <param name="inventoryClubModel"></param>
        private void SetTextValues(InventoryClubModel inventoryClubModel)
        {
            _brandText.text = inventoryClubModel.brand;
            _typeText.text = inventoryClubModel.type;
            _modelText.text = inventoryClubModel.model;
            _shaftText.text = inventoryClubModel.shaft;
            _handText.text = inventoryClubModel.hand;
            _flexText.text = inventoryClubModel.flex;
            // Values are copied as shown; null fields leave the text empty.
            _loftText.text = inventoryClubModel.loft;
        }
    }
}
