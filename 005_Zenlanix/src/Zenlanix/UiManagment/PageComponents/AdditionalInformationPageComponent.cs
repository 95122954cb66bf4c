/*
 * Drives a second-display panel that labels the current club view, sends left or right club-view
 * scroll steps, opens the options page in option or swap mode, and hides the data tiles and club
 * view on request. OnEnable subscribes to club-view, language and tile-hide events and to the four
 * buttons. It then applies the saved club view and the current workflow state at once, so the
 * panel is correct before any event fires. OnDisable undoes every subscription. The last club view
 * ID is cached so a language change can redo the labelling with the new strings.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using Zenlanix.UiManagment.Pages;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.UiManagment.PageComponents
{
    public class AdditionalInformationPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button clubButtonLeft;
        [SerializeField] private Button clubButtonRight;
        [SerializeField] private Button _buttonOption;
        [SerializeField] private Button _buttonSwap;
        [SerializeField] private TMP_Text currentViewText;
        [SerializeField] private GameObject _dataTilesOn2ndScreen;
        [SerializeField] private GameObject _clubViewOn2ndScreen;

        /// <summary>
        /// Holds the last club view ID, not a name, so RespondToLanguageChange can rebuild the
        /// label without a fresh event.
        /// </summary>
        private int _viewNameCache;
        private SecondScreenOptionsPage _secondScreenOptionsPage;
        private SecondScreenOptionsPageComponent _secondScreenOptionsPageComponent;

        /// <summary>
        /// These are passed as keys to LanguageProcessor.GetString; the label shows whatever that
        /// call returns for the current language.
        /// </summary>
        private const string TopViewName = "TOP";
        private const string SideViewName = "SIDE";
        private const string SpinViewName = "SPIN";
        private const string ImpactViewName = "IMPACT";
        private IUiManager _uiManager;

        /// <summary>
        /// Zenject calls this with the UI manager. Awake reads _uiManager through
        /// GetPagesAndCheckNull, so injection must have happened by then.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }
        
        private void Awake()
        {
            // The options page and its component are looked up once here, and both click handlers
            // reuse them.
            GetPagesAndCheckNull();
        }

        private void OnEnable()
        {
            EventManager.Instance.GetEvent<OnSecondDisplayClubToggleChanged>().intEvent +=
                HandleClubToggleChanged;
            
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;
            
            clubButtonLeft.onClick.AddListener(ButtonLeftPressedHandler);
            clubButtonRight.onClick.AddListener(ButtonRightPressedHandler);
            this._buttonOption.onClick.AddListener(this.OnClickOption);
            this._buttonSwap.onClick.AddListener(this.OnClickSwap);

            // The saved club view is applied immediately, so the label is right on enable rather
            // than only after the next toggle event.
            SettingsDataModel settingsData = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            HandleClubToggleChanged(settingsData.secondDisplayClubViewTypeSelected);
            
            EventManager.Instance.GetEvent<HideTilesForSecondDisplayEvent>().boolEvent += HandleDataTileToggleChanged;
            // The workflow state decides the initial tile visibility: being in SignatureFitState
            // passes true, which hides the tiles and the club view.
            HandleDataTileToggleChanged(ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>());
        }

        private void OnDisable()
        {
            // Removes exactly what OnEnable added, so repeated enable and disable cycles don't
            // stack handlers.
            EventManager.Instance.GetEvent<OnSecondDisplayClubToggleChanged>().intEvent -=
                HandleClubToggleChanged;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;
            
            clubButtonLeft.onClick.RemoveListener(ButtonLeftPressedHandler);
            clubButtonRight.onClick.RemoveListener(ButtonRightPressedHandler);
            this._buttonOption.onClick.RemoveListener(this.OnClickOption);
            this._buttonSwap.onClick.RemoveListener(this.OnClickSwap);
            
            EventManager.Instance.GetEvent<HideTilesForSecondDisplayEvent>().boolEvent -= HandleDataTileToggleChanged;
        }

        public GameObject GetPage()
        {
            return this.gameObject;
        }

        private void GetPagesAndCheckNull()
        {
            this._secondScreenOptionsPage = _uiManager.GetElement<SecondScreenOptionsPage>();
            // The cast assumes the options page's component is a SecondScreenOptionsPageComponent.
            this._secondScreenOptionsPageComponent =
                (SecondScreenOptionsPageComponent) this._secondScreenOptionsPage
                    .GetPageComponent();

            ExtensionMethods.HandleNullChecks(this._buttonOption, this._buttonSwap);
            this.SecondScreenOptionPageIsNull();
        }

        private void OnClickOption()
        {
            // The page is shown first, then its component switches to the option panel;
            // OnClickSwap does the same for the swap panel.
            this._secondScreenOptionsPage.Show();
            this._secondScreenOptionsPageComponent.ShowOptionPanel();
        }

        private void OnClickSwap()
        {
            this._secondScreenOptionsPage.Show();
            this._secondScreenOptionsPageComponent.ShowSwapPanel();
        }

        private bool SecondScreenOptionPageIsNull()
        {
            if (this._secondScreenOptionsPage == null)
            {
                Logger.LogError("Second screen option page is null");
                return true;
            }

            if (this._secondScreenOptionsPageComponent == null)
            {
                Logger.LogError("Second screen option page component is null");
                return true;
            }

            return false;
        }

        private void ButtonLeftPressedHandler()
        {
            // This only raises a step of -1; the label here changes only when an
            // OnSecondDisplayClubToggleChanged event arrives.
            EventManager.Instance.InvokeInt<OnSecondDisplayClubViewScroll>(-1);
        }

        private void ButtonRightPressedHandler()
        {
            EventManager.Instance.InvokeInt<OnSecondDisplayClubViewScroll>(1);
        }

        private void HandleClubToggleChanged(int clubViewID)
        {
            // The int is cast to ClubViewTypes and cached before the switch. An ID with no
            // matching case is still cached, logs an error, and leaves the label unchanged, and
            // the same thing happens again on each language change.
            var viewType = (ClubViewTypes) clubViewID;
            this._viewNameCache = clubViewID;

            switch (viewType)
            {
                case ClubViewTypes.Top:

                    this.currentViewText.text = LanguageProcessor.GetString(TopViewName);
                    break;

                case ClubViewTypes.Spin:

                    this.currentViewText.text = LanguageProcessor.GetString(SpinViewName);
                    break;

                case ClubViewTypes.Side:

                    this.currentViewText.text = LanguageProcessor.GetString(SideViewName);
                    break;

                case ClubViewTypes.Impact:

                    this.currentViewText.text = LanguageProcessor.GetString(ImpactViewName);
                    break;

                default:
                    Logger.LogError($"Unsupported Club View Type: {viewType}");
                    break;
            }
        }
        
        private void RespondToLanguageChange(string currentLanguage)
        {
            // The language name is ignored; relabelling from the cached ID makes GetString return
            // the new language's text.
            HandleClubToggleChanged(_viewNameCache);
        }

        private void HandleDataTileToggleChanged(bool dataTilesStatus)
        {
            // Inverted flag: true hides both objects and false shows both, so the tiles and the
            // club view are always in the same state.
            _dataTilesOn2ndScreen.SetActive(!dataTilesStatus);
            _clubViewOn2ndScreen.SetActive(!dataTilesStatus);
        }
    }
}
