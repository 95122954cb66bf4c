/*
 * Holds public references to the club testing panel's widgets for other code to fill. Awake
 * fetches the shared header from the UI manager and checks it, together with the listed widgets,
 * for null. Each enable sets the Analysis dropdown with the driving range layout and applies it.
 */
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PerformanceFittingClubTestingPanelComponent : HeaderDisplayerComponent, IPageComponent
    {
        public RectTransform mainPanel;
        public Button switchViewButton;
        public TMP_Text currentShotsValue;
        public TMP_Text targetShotsValue;
        public TMP_Text clubName;
        public TMP_Text clubDetails;
        public TMP_Text brandLogoName;
        public Image brandLogo;
        
        public Image clubImage;
        public Image clubColorPanel;
        public ClubViewSO clubsImages;

        private IUiManager _uiManager;
        /// <summary>
        /// Zenject supplies the UI manager that Awake uses.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Awake()
        {
            // Looked up through _uiManager, so injection must have run before Awake.
            _universalHeaderComponent =
                _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
            
            var canvas = _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>()
                .GetComponent<Canvas>();

            ExtensionMethods.HandleNullChecks(switchViewButton, currentShotsValue, targetShotsValue, clubName,
                clubDetails, brandLogo, clubImage, clubColorPanel, _universalHeaderComponent, brandLogoName);
        }

        private void OnEnable()
        {
            SetupHeaderForPage();
        }

        /// <summary>
        /// HandlePageDisplay here applies the values just set, so each OnEnable both configures and
        /// shows the header.
        /// </summary>
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.DrivingRange;
            HandlePageDisplay();
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
