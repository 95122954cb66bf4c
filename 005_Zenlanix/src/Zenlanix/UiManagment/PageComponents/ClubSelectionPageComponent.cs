/*
 * Backs the club selection page. It holds parallel serialized arrays of club labels, logos,
 * images, toggles and their selected and unselected visuals, and null-checks them in Awake. Each
 * time the page is enabled it reapplies the Analysis dropdown and the Default header layout. Awake
 * fetches the universal header component from the UI manager, so the injected IUiManager must
 * already be set by then.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class ClubSelectionPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        public TMP_Text[] clubName;
        public TMP_Text[] logoNames;
        public Image[] brandLogo;
        public Image[] clubImage;
        public Toggle[] selectToggles;
        public GameObject[] selectedToggleItem;
        public GameObject[] unselectedToggleItem;
        public GameObject[] clubSelectionGameObjects;
        public GameObject warningText;
        public Button nextButton;
        public ClubViewSO clubsImages;

        private const int ClubsCount = 3;
        private IUiManager _uiManager;
        
        [Inject]
        private void Constructor(IUiManager uiManager) => 
            _uiManager = uiManager;

        private void Awake()
        {
            // Fills the inherited header field before the null check below, which includes it.
            _universalHeaderComponent = _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
            this.HandleNullChecksArray(clubName);
            this.HandleNullChecksArray(brandLogo);
            this.HandleNullChecksArray(clubImage);
            this.HandleNullChecksArray(selectToggles);
            this.HandleNullChecksArray(selectedToggleItem);
            this.HandleNullChecksArray(unselectedToggleItem);
            this.HandleNullChecks(clubsImages, nextButton, warningText, _universalHeaderComponent);
        }

        private void OnEnable() => 
            SetupHeaderForPage();

        public GameObject GetPage()
        {
            return gameObject;
        }
        
        /// <summary>
        /// Deactivates every entry in clubSelectionGameObjects. Nothing in this class turns them
        /// back on.
        /// </summary>
        public void DisableClubsOnAwake()
        {
            for (var index = 0; index < clubSelectionGameObjects.Length; index++)
                clubSelectionGameObjects[index].gameObject.SetActive(false);
        }
        /// <summary>
        /// Unlike the other pages here, this sets the header values and calls HandlePageDisplay in
        /// the same method, so each OnEnable applies them immediately.
        /// </summary>
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
            HandlePageDisplay();
        }
    }
}
