/*
 * Shows the clubs stored in the brand management save data as a scrollable table, with one row
 * panel per club. Each row has a matching remove button, kept in a separate container so it can
 * scroll vertically alongside the row. The three scroll views copy each other's content positions:
 * the header follows the data horizontally, and the remove column follows it vertically. Seven
 * column buttons sort the rows by reordering their siblings, alternate the row shading, and flip a
 * direction arrow. Only one column keeps a sort state at a time. Removing a club deletes it from
 * the saved model, writes the JSON, destroys its row and button, and then either re-applies the
 * active ascending sort or recolors the rows by position.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.SaveDataModels;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Assets.Scripts.UiManagment.PageComponents;

namespace Zenlanix.UiManagment.PageComponents
{
    public class MyStockPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private SessionLibraryButton _brandSortButton;
        
        [SerializeField]
        private SessionLibraryButton _typeSortButton;
        
        [SerializeField]
        private SessionLibraryButton _modelSortButton;
        
        [SerializeField]
        private SessionLibraryButton _shaftSortButton;
        
        [SerializeField]
        private SessionLibraryButton _handSortButton;
        
        [SerializeField]
        private SessionLibraryButton _flexSortButton;
        
        [SerializeField]
        private SessionLibraryButton _loftSortButton;
        
        [SerializeField]
        private PanelClubInStock _clubInStockPanelPrefab;

        [SerializeField] 
        private ClubRemoveButton _clubRemoveButtonPrefab;
        
        [SerializeField]
        private Transform _panelsContainer;

        [SerializeField] 
        private Transform _removeButtonsContainer;

        [SerializeField]
        private ScrollRect _contentScroll;

        [SerializeField]
        private ScrollRect _headerScroll;

        [SerializeField]
        private ScrollRect _removeButtonsScroll;

        [SerializeField]
        private RectTransform _headerScrollContentRect;
        
        [SerializeField]
        private RectTransform _stockButtonsScrollContentRect;
        
        [SerializeField]
        private RectTransform _dataScrollContentRect;
        
        /// <summary>
        /// Fetched by system GUID and cast with as, so it is null if the saved model has a
        /// different type.
        /// </summary>
        private BrandManagementDataModel _brandManagmentDataModel;
        private Zenlanix.Saving.SaveLibrary _saveLibrary;

        /// <summary>
        /// Parallel lists: index i in one belongs with index i in the other, because PopulatePanels
        /// adds them together. Sorting changes only sibling order, never list order.
        /// </summary>
        private List<PanelClubInStock> _panelsClubInStock;
        private List<ClubRemoveButton> _removeButtonsInStock;

        /// <summary>
        /// Each flag is true only after its column has been sorted ascending, meaning its next
        /// click will sort descending. ResetOrder keeps at most one flag true.
        /// </summary>
        private bool _brandAscending;
        private bool _typeAscending;
        private bool _modelAscending;
        private bool _shaftAscending;
        private bool _handAscending;
        private bool _flexAscending;
        private bool _loftAscending;
        
        /// <summary>
        /// A 180 degree turn about z flips the sort arrow upside down.
        /// </summary>
        private readonly Vector3 _arrowRotationVector = new (0, 0, 180);

        private IUiManager _uiManager;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_closeButton, _brandSortButton, _typeSortButton, _modelSortButton,
                _shaftSortButton, _handSortButton, _flexSortButton, _loftSortButton, _clubInStockPanelPrefab,
                _panelsContainer, _headerScrollContentRect, _stockButtonsScrollContentRect, _dataScrollContentRect,
                _contentScroll, _headerScroll, _removeButtonsContainer, _removeButtonsScroll);

            Initialize();
        }

        private void OnDestroy()
        {
            // Removes each listener individually, matching the AddListener calls made in
            // Initialize and SetupOrderButtons.
            _closeButton.onClick.RemoveListener(OnClickCloseButton);
            _brandSortButton.onClick.RemoveListener(SetOrderByBrand);
            _typeSortButton.onClick.RemoveListener(SetOrderByType);
            _modelSortButton.onClick.RemoveListener(SetOrderByModel);
            _shaftSortButton.onClick.RemoveListener(SetOrderByShaft);
            _handSortButton.onClick.RemoveListener(SetOrderByHand);
            _flexSortButton.onClick.RemoveListener(SetOrderByFlex);
            _loftSortButton.onClick.RemoveListener(SetOrderByLoft);
            _contentScroll.onValueChanged.RemoveListener(OnContentScrollValueChange);
            _headerScroll.onValueChanged.RemoveListener(OnHeaderScrollValueChange);
            _removeButtonsScroll.onValueChanged.RemoveListener(OnRemoveScrollValueChange);
        }

        public void RemoveItemFromTheStock(PanelClubInStock panelToRemove, ClubRemoveButton clubRemoveButton)
        {
            // Matches the panel by Equals, so a panel that is not in the list leaves the data
            // untouched.
            var panel = _panelsClubInStock.FirstOrDefault(x => x.Equals(panelToRemove));

            if (panel != null)
            {
                // The saved entry is matched by Equals against the panel's data. The whole model
                // is written back immediately, so the removal persists even if the popup is closed
                // right away.
                var inventoryClub = _brandManagmentDataModel.clubsInStock.FirstOrDefault(x => x.Equals(panel.GetPanelData()));

                if (inventoryClub != null)
                {
                    _brandManagmentDataModel.clubsInStock.Remove(inventoryClub);
                    _saveLibrary.WriteJson(_brandManagmentDataModel);
                }

                // Removed from the list before being destroyed, so later index loops no longer see
                // it.
                _panelsClubInStock.Remove(panel);
                Destroy(panel.gameObject);
            }

            // The button is handled separately from the panel, so it is still removed even when
            // its panel was not found.
            if (_removeButtonsInStock.Contains(clubRemoveButton))
            {
                _removeButtonsInStock.Remove(clubRemoveButton);
                Destroy(clubRemoveButton.gameObject);
            }
            
            // Re-applies an ascending sort if one is active; otherwise it re-shades the remaining
            // rows.
            UpdatePanelsColors();
        }
        
        private void Initialize()
        {
            // The lists must exist before PopulatePanels adds to them.
            _panelsClubInStock = new List<PanelClubInStock>();
            _removeButtonsInStock = new List<ClubRemoveButton>();

            _closeButton.onClick.AddListener(OnClickCloseButton);
            
            _saveLibrary = ServiceLocator.Instance.SaveLibrary;
            // Must run before PopulatePanels, which reads clubsInStock from this model.
            _brandManagmentDataModel = _saveLibrary.GetSaveDataModel(SystemGuids.BrandManagement) as BrandManagementDataModel;
            
            SetupOrderButtons();
            PopulatePanels();

            //to keep all the scrolls synchronized
            _contentScroll.onValueChanged.AddListener(OnContentScrollValueChange);
            _headerScroll.onValueChanged.AddListener(OnHeaderScrollValueChange);
            _removeButtonsScroll.onValueChanged.AddListener(OnRemoveScrollValueChange);
        }

        private void OnClickCloseButton()
        {
            // Closing destroys the whole MyStockPopup page instead of hiding it.
            _uiManager.DestroyPage<MyStockPopup>();
        }
        
        private void PopulatePanels()
        {
            // Rows are created in saved order. Odd indices pass true for the alternate shading, so
            // indices 0, 1, 2 pass false, true, false.
            for (int i = 0; i < _brandManagmentDataModel.clubsInStock.Count; i++)
            {
                var clubInfo = _brandManagmentDataModel.clubsInStock[i];
                var clubInStockPanel = Instantiate(_clubInStockPanelPrefab, _panelsContainer);
                var clubRemoveButton = Instantiate(_clubRemoveButtonPrefab, _removeButtonsContainer);
                clubRemoveButton.SetData(this, clubInStockPanel);
                // Gives the button the panel's sibling index so each remove button lines up with
                // its data row in the other container.
                clubRemoveButton.SetSiblingIndex(clubInStockPanel.GetSiblingIndex());
                clubInStockPanel.SetData(clubInfo, i % 2 != 0);
                _panelsClubInStock.Add(clubInStockPanel);
                _removeButtonsInStock.Add(clubRemoveButton);
            }
        }

        private void SetupOrderButtons()
        {
            _brandSortButton.onClick.AddListener(SetOrderByBrand);
            _typeSortButton.onClick.AddListener(SetOrderByType);
            _modelSortButton.onClick.AddListener(SetOrderByModel);
            _shaftSortButton.onClick.AddListener(SetOrderByShaft);
            _handSortButton.onClick.AddListener(SetOrderByHand);
            _flexSortButton.onClick.AddListener(SetOrderByFlex);
            _loftSortButton.onClick.AddListener(SetOrderByLoft);
        }

        private void SetOrderByBrand()
        {
            // OrderBy copies the rows into an ascending list by brand, leaving _panelsClubInStock
            // unchanged.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().brand).ToList();
            // Saves this column's flag, clears all flags, then restores this one. Switching to
            // another column therefore always starts that column ascending.
            var savedAscending = _brandAscending;
            ResetOrder();
            _brandAscending = savedAscending;

            // Worked sequence: on the first click the flag is false, so rows stay ascending, the
            // arrow stays upright, and the flag becomes true. On the second click the list is
            // reversed to descending, the arrow flips, and the flag returns to false.
            if (_brandAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_brandSortButton, _brandAscending);

            // Toggled only after the arrow is set, because SetArrow must see the direction that
            // was just applied.
            _brandAscending = !_brandAscending;
        }

        private void SetOrderByType()
        {
            // Same steps as SetOrderByBrand, keyed on type.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().type).ToList();
            var savedAscending = _typeAscending;
            ResetOrder();
            _typeAscending = savedAscending;

            if (_typeAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_typeSortButton, _typeAscending);

            _typeAscending = !_typeAscending;
        }

        private void SetOrderByModel()
        {
            // Same steps as SetOrderByBrand, keyed on model.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().model).ToList();
            var savedAscending = _modelAscending;
            ResetOrder();
            _modelAscending = savedAscending;

            if (_modelAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_modelSortButton, _modelAscending);

            _modelAscending = !_modelAscending;
        }

        private void SetOrderByShaft()
        {
            // Same steps as SetOrderByBrand, keyed on shaft.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().shaft).ToList();
            var savedAscending = _shaftAscending;
            ResetOrder();
            _shaftAscending = savedAscending;

            if (_shaftAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_shaftSortButton, _shaftAscending);

            _shaftAscending = !_shaftAscending;
        }

        private void SetOrderByHand()
        {
            // Same steps as SetOrderByBrand, keyed on hand.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().hand).ToList();
            var savedAscending = _handAscending;
            ResetOrder();
            _handAscending = savedAscending;

            if (_handAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_handSortButton, _handAscending);

            _handAscending = !_handAscending;
        }

        private void SetOrderByFlex()
        {
            // Same steps as SetOrderByBrand, keyed on flex.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().flex).ToList();
            var savedAscending = _flexAscending;
            ResetOrder();
            _flexAscending = savedAscending;

            if (_flexAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_flexSortButton, _flexAscending);

            _flexAscending = !_flexAscending;
        }

        private void SetOrderByLoft()
        {
            // Same steps as SetOrderByBrand, keyed on loft.
            var clubsInStock = _panelsClubInStock.OrderBy(panel => panel.GetPanelData().loft).ToList();
            var savedAscending = _loftAscending;
            ResetOrder();
            _loftAscending = savedAscending;

            if (_loftAscending)
            {
                clubsInStock.Reverse();
            }

            Sort(clubsInStock);
            RefreshOrderOfTheRemoveButtons();
            ResetArrows();
            SetArrow(_loftSortButton, _loftAscending);

            _loftAscending = !_loftAscending;
        }

        private void RefreshOrderOfTheRemoveButtons()
        {
            // Relies on the parallel lists: button i follows panel i's new sibling index, so
            // buttons move with their rows after a sort.
            for (int i = 0; i < _panelsClubInStock.Count; i++)
            {
                _removeButtonsInStock[i].SetSiblingIndex(_panelsClubInStock[i].GetSiblingIndex());
            }
        }

        private void Sort(List<PanelClubInStock> sortedItems)
        {
            // Moving each item to the end in list order leaves the sibling order equal to the list
            // order. Shading then alternates by new position, giving odd positions the alternate
            // color.
            for (int i = 0; i < sortedItems.Count; i++)
            {
                var item = sortedItems[i];
                item.GetPanelTransform().SetAsLastSibling();
                item.SetPanelColor(i % 2 != 0);
            }
        }

        private void SetArrow(SessionLibraryButton button, bool ascending)
        {
            // False leaves the arrow upright and true flips it. Because callers pass the flag
            // before toggling it, an ascending sort shows upright and a descending sort shows
            // flipped.
            button.ArrowImage.transform.localRotation = !ascending ? Quaternion.identity : Quaternion.Euler(_arrowRotationVector);
        }

        private void ResetArrows()
        {
            // Clears every arrow so only the column sorted last shows a direction.
            _brandSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _typeSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _modelSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _shaftSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _handSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _flexSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _loftSortButton.ArrowImage.transform.localRotation = Quaternion.identity;
        }

        private void ResetOrder()
        {
            _brandAscending = false;
            _typeAscending = false;
            _modelAscending = false;
            _shaftAscending = false;
            _handAscending = false;
            _flexAscending = false;
            _loftAscending = false;
        }

        private bool CheckSorting()
        {
            // Finds the column whose flag is true, meaning it was last sorted ascending. Clearing
            // the flag first makes the invoked click sort ascending again rather than descending,
            // and the handler sets the flag back to true. After a descending sort all flags are
            // false, so this returns false.
            if (_brandAscending)
            {
                _brandAscending = !_brandAscending;
                _brandSortButton?.onClick.Invoke();
                return true;
            }

            if (_typeAscending)
            {
                _typeAscending = !_typeAscending;
                _typeSortButton?.onClick.Invoke();
                return true;
            }

            if (_modelAscending)
            {
                _modelAscending = !_modelAscending;
                _modelSortButton?.onClick.Invoke();
                return true;
            }

            if (_shaftAscending)
            {
                _shaftAscending = !_shaftAscending;
                _shaftSortButton?.onClick.Invoke();
                return true;
            }

            if (_handAscending)
            {
                _handAscending = !_handAscending;
                _handSortButton?.onClick.Invoke();
                return true;
            }

            if (_flexAscending)
            {
                _flexAscending = !_flexAscending;
                _flexSortButton?.onClick.Invoke();
                return true;
            }

            if (_loftAscending)
            {
                _loftAscending = !_loftAscending;
                _loftSortButton?.onClick.Invoke();
                return true;
            }

            return false;
        }

        private void UpdatePanelsColors()
        {
            // With no ascending sort to re-run, the rows keep their current sibling order and are
            // only re-shaded.
            if (!CheckSorting())
            {
                for (int i = 0; i < _panelsClubInStock.Count; i++)
                {
                    var panel = _panelsClubInStock[i];
                    // Uses the sibling index, not the list index, because sorting reorders
                    // siblings while the list keeps creation order.
                    var siblingIndex = panel.GetPanelTransform().GetSiblingIndex(); 
                    panel.SetPanelColor(siblingIndex % 2 != 0); 
                }
            }
        }

        private void OnContentScrollValueChange(Vector2 scrollPosition)
        {
            // The data scroll drives the others: its x position goes to the header and its y
            // position goes to the remove-button column.
            _headerScrollContentRect.anchoredPosition = new Vector2(_dataScrollContentRect.anchoredPosition.x, _headerScrollContentRect.anchoredPosition.y);
            _stockButtonsScrollContentRect.anchoredPosition = new Vector2(_stockButtonsScrollContentRect.anchoredPosition.x, _dataScrollContentRect.anchoredPosition.y);
        }

        private void OnHeaderScrollValueChange(Vector2 scrollPosition)
        {
            // Horizontal header scrolling moves the data content's x and keeps its y.
            _dataScrollContentRect.anchoredPosition = new Vector2(_headerScrollContentRect.anchoredPosition.x, _dataScrollContentRect.anchoredPosition.y);
        }

        private void OnRemoveScrollValueChange(Vector2 scrollPosition)
        {
            // Vertical scrolling of the remove-button column moves the data content's y and keeps
            // its x.
            _dataScrollContentRect.anchoredPosition = new Vector2(_dataScrollContentRect.anchoredPosition.x, _stockButtonsScrollContentRect.anchoredPosition.y);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
