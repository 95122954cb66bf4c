/*
 * Runs the popup for a new shot group. Awake wires the apply, cancel and color buttons and the
 * shared header's back event, and OnDestroy removes those handlers again. The color button opens a
 * color picker seeded with the button image's current color. Cancel and header back both raise the
 * close events, hide the NewShotGroupPage popup and restore the tag filter's previous active tags;
 * cancel also raises the settings-close event and may bring the driving range back on the second
 * display. Enabling the page applies the header set up in Awake, and disabling it hands the header
 * back to the previous menu.
 */
using Zenlanix.Components;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Workflow;
using Zenlanix.Workflows;
using UnityEngine;
using UnityEngine.UI;
using Unity.Services.Analytics;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class NewShotGroupPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField] private Button _applyButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _colorButton;
        [SerializeField] private GameObject _clubSubpage;
        [SerializeField] private GameObject _tagsSubpage;
        [SerializeField] private GameObject _ballsSubpage;
        [SerializeField] private TabGroup _tabGroup;
        [SerializeField] private TagFilteringController _tagFilteringController;
        
        /// <summary>
        /// Read-only accessors for the serialized subpages, tab group and tag filter, so other code
        /// can reach them without reassigning them; the private setters write straight into the
        /// backing fields.
        /// </summary>
        public GameObject ClubSubpage
        {
            get => _clubSubpage;
            private set => _clubSubpage = value;
        }

        public GameObject TagSubpage
        {
            get => _tagsSubpage;
            private set => _tagsSubpage = value;
        }
        
        public GameObject BallsSubpage
        {
            get => _ballsSubpage;
            private set => _ballsSubpage = value;
        }

        public TabGroup TabGroup
        {
            get => _tabGroup;
            private set => _tabGroup = value;
        }

        public TagFilteringController TagFilteringController
        {
            get => _tagFilteringController;
            private set => _tagFilteringController = value;
        }

        /// <summary>
        /// Image on the color button, cached in Awake; its color is the value the color picker
        /// opens with.
        /// </summary>
        private Image _buttonImage;

        private IUiManager _uiManager;
        private EnvironmentController _environmentController;
        private DataSystem.DataSystemFacade _dataSystemFacade;

        /// <summary>
        /// The color and cancel handlers read these injected fields, so injection must happen
        /// before either button can be clicked.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager, EnvironmentController environmentController, DataSystem.DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _environmentController = environmentController;
            _dataSystemFacade = dataSystemFacade;
        }

        private void Awake()
        {
            // Checks every serialized reference before the lines below dereference them.
            ExtensionMethods.HandleNullChecks(_applyButton, _cancelButton, _colorButton, _clubSubpage, _tagsSubpage,
                _ballsSubpage, _tabGroup, _tagFilteringController);

            _buttonImage = _colorButton.GetComponent<Image>();

            _colorButton.onClick.AddListener(OnClickColorButton);
            _applyButton.onClick.AddListener(OnClickApplyButton);
            _cancelButton.onClick.AddListener(OnClickCancelButton);
            // Listeners run in the order added, so a cancel click first handles settings-close,
            // then raises the close events and hides the popup, and last restores the previously
            // active tags.
            _cancelButton.onClick.AddListener(HandleBackClick);
            _cancelButton.onClick.AddListener(_tagFilteringController.SetPreviousActiveTags);
            // The header's back button runs the same close path as cancel, without the
            // settings-close step.
            _universalHeaderComponent.OnBackClick += HandleBackClick;
            _universalHeaderComponent.OnBackClick += _tagFilteringController.SetPreviousActiveTags;
            SetupHeaderForPage();
        }

        private void OnDestroy()
        {
            _colorButton.onClick.RemoveAllListeners();
            _applyButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.RemoveAllListeners();
            _universalHeaderComponent.OnBackClick -= HandleBackClick;
            _universalHeaderComponent.OnBackClick -= _tagFilteringController.SetPreviousActiveTags;
        }
        
        private void OnEnable()
        {
            HandlePageDisplay();
        }

        private void OnDisable()
        {
            // Returns the shared header to whatever menu it showed before this page.
            _universalHeaderComponent.HandleDisplayingPreviousMenu();
        }

        private void OnClickColorButton()
        {
            var page = _uiManager.CreatePage<ColorPickerPage>();
            page.SetActive(true, new ColorUiData {ColorData = _buttonImage.color});
        }

        private void OnClickApplyButton()
        {
            EventManager.Instance.Invoke<OnCloseVirtualKeyboardEvent>();
        }

        private void OnClickCancelButton()
        {
            // Brings the driving range back on the second display only when the default layout
            // page is up, the analysis configuration page is not, and a session is active; the
            // settings-close event below fires in every case.
            if (_uiManager.CheckActive<DefaultLayoutPage>() && !_uiManager.CheckActive<AnalysisConfigurationPage>() &&
                _dataSystemFacade.GetActiveSession() != null)
            {
                _environmentController.ShowHideForSecondDisplayDrivingRange(true);
            }

            EventManager.Instance.Invoke<OnSettingsCloseEvent>();
        }

        private void HandleBackClick()
        {
            EventManager.Instance.Invoke<OnNewShotGroupCloseEvent>();
            EventManager.Instance.Invoke<OnCloseVirtualKeyboardEvent>();
            _uiManager.HidePopup<NewShotGroupPage>();
        }
        
        /// <summary>
        /// These stored values reach the shared header through HandlePageDisplay when the page is
        /// enabled.
        /// </summary>
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Back;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
