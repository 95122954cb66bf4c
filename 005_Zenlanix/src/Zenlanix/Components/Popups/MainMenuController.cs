/*
 * Drives a five-slot main menu carousel of feature cards. Start lays the cards out from the item
 * list, the arrow buttons rotate both the item list and the slot elements one step and redraw, and
 * the centre play button launches the action for the feature in the centre slot.
 * _dynamicListOfItems and _visualElements stay aligned: slots 1 to 3 show items 0 to 2, the left
 * placeholder shows the last item, and the right placeholder shows item 3, or item 0 when there
 * are fewer than four. A licence check may append the Signature Fit card, and RemoveSfe takes it
 * out and rebuilds the layout. An entry in a EULA file decides whether the menu starts shown or
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Assets.Scripts.Settings.Components;
using DG.Tweening;
using Zenlanix;
using Zenlanix.Coordinators;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Utilities;
using Assets.Scripts.SaveDataModels;
using Zenlanix.Workflows;
using global::Tools.Screens;
using QuickEye.UIToolkit;
using RestSharp;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;
using Observable = UniRx.Observable;

namespace Zenlanix.Components.Popups
{
    public class MainMenuController : PrefabControllerBase, IMainMenuController, IBottomDataTilesSFEDataSource
    {
        /// <summary>
        /// Key passed to the UI manager's OnShowComponentView and OnHideComponentView when the menu
        /// is shown or hidden.
        /// </summary>
        protected string _viewKey = "Canvas-MainMenu";
        [Q("Container")] private VisualElement _container;
        [Q("LeftButton")] private VisualElement _leftButton;
        [Q("RightButton")] private VisualElement _rightButton;
        [Q("PlayButton")] private VisualElement _playButton;
        [Q("Carousel")] private VisualElement _carousel;
        [Q("LeftLine")] private VisualElement _leftHighlight;
        [Q("RightLine")] private VisualElement _rightHighlight;
        [Q("LeftPlaceholder")] private VisualElement _leftPlaceholder;
        [Q("RightPlaceholder")] private VisualElement _rightPlaceholder;
        [Q("LeftCard")] private VisualElement _leftCard;
        [Q("RightCard")] private VisualElement _rightCard;
        [Q("CenterCard")] private VisualElement _centerCard;
        [Q("CenterDescription")] private Label _centerCardDescription;
        [Q("CenterTitle")] private Label _centerCardTitle;
        [Q("LeftTitle")] private Label _leftCardTitle;
        [Q("RightTitle")] private Label _rightCardTitle;
        [Q("DropShadow")] private VisualElement _dropShadow;
        /// <summary>
        /// Item list set in the inspector; from Awake on it is the same list object as
        /// _dynamicListOfItems.
        /// </summary>
        [SerializeField] private List<MainMenuCarouselItem> _carouselItems;
        [SerializeField] private PlayerSelectionController _playerSelectionController;
        [SerializeField] private Sprite _playButtonSprite;
        [SerializeField] private Sprite _lockSprite;
        /// <summary>
        /// Signature Fit card appended once the licence validates; it is matched in the list by
        /// feature and titleKey.
        /// </summary>
        [SerializeField] private MainMenuCarouselItem _sfeCard;

        /// <summary>
        /// Feature of the item in the centre slot; CenterButtonClicked dispatches on it.
        /// </summary>
        private ProFeatureType _feature;
        private ISceneActionHandler _sceneHandler;
        private MainMenuDataAggregator _mainMenuDataAggregator;
        private IMainMenuActionHandler _actionHandler;
        private UniversalHeaderComponent _universalHeaderComponent;

        private IUiManager _uiManager;

        private CarouselAnimationController _carouselAnimation;
        private BrandManagementDataModel _brandManagementDataModel;
        private LicensingController _licensingController;
        private ClubImagesCoordinator _clubImagesCoordinator;
        private ScreenCoordinator _screenCoordinator;
        /// <summary>
        /// Current rotation of items: index 0 sits in the left card, 1 in the centre, 2 in the
        /// right card, and the last item feeds the left placeholder.
        /// </summary>
        private List<MainMenuCarouselItem> _dynamicListOfItems;
        /// <summary>
        /// Five slot elements in fixed screen order, indexed by the *CardIndex constants; rotation
        /// reorders this list so a given index always means the same screen position.
        /// </summary>
        private List<VisualElement> _visualElements;
        private string _sceneId = Tools.SceneId.ADDITIVEDRIVINGRANGE_SCENE;
        /// <summary>
        /// Full path of the file whose entries record EULA acceptance: the data folder plus
        /// /eula.txt.
        /// </summary>
        private string UninstallTokenPath => Application.dataPath + EulaPath;
        private const string SfeErrorTitleNewSystem = "No Clubs in your Inventory.";
        private const string SfeErrorTitleOldSystem = "No Brands Included.";
        private const string SfeErrorMessageNewSystem = "You currently have no clubs to recommend. Please add clubs to your inventory.";
        private const string SfeErrorMessageOldSystem = "You currently have no brands to recommend. Please add brands to your inventory.";
        private const string CancelButtonText = "Cancel";
        private const string ConfirmButtonText = "Manage Inventory";
        private const string EulaPath = "/eula.txt";
        private const string EulaAccepted = "eulaaccepted";
        private const float FadeDuration = .1f;
        private const float DelayForShowingText = 0.2f;
        /// <summary>
        /// Slot indices into _visualElements; the item shown in a visible slot is at the slot index
        /// minus one.
        /// </summary>
        private const int LeftPlaceholderCardIndex = 0;
        private const int LeftCardIndex = 1;
        private const int CenterCardIndex = 2;
        private const int RightCardIndex = 3;
        private const int RightPlaceholderCardIndex = 4;
        private const int LeftIndex = 0;
        private const int CenterIndex = 1;
        private const int RightIndex = 2;
        private const int FrameDelay = 1;
        /// <summary>
        /// At or below this many items, CheckForRemainingCards doubles the list.
        /// </summary>
        private const int MinCardAmount = 2;
        private const float QuarterSecondDelay = .25f;
        /// <summary>
        /// Emitted when StartSfe begins and exposed read-only through onSfeStartObservable.
        /// </summary>
        private Subject<Unit> _onSfeStartSubject = new Subject<Unit>();
        private Subject<Unit> _onSfeFinishedSubject = new Subject<Unit>();
        
        public IObservable<Unit> onSfeStartObservable => _onSfeStartSubject.AsObservable();
        public IObservable<Unit> onSfeFinishedObservable => _onSfeFinishedSubject.AsObservable();

        [Inject]
        private void Inject(ISceneActionHandler sceneHandler,
            MainMenuDataAggregator mainMenuDataAggregator,
            LicensingController licensingController,
            InjectionCoordinator injectionCoordinator,
            ClubImagesCoordinator clubImagesCoordinator,
            ScreenCoordinator screenCoordinator)
        {
            _sceneHandler = sceneHandler;
            _mainMenuDataAggregator = mainMenuDataAggregator;
            _licensingController = licensingController;
            _clubImagesCoordinator = clubImagesCoordinator;
            _screenCoordinator = screenCoordinator;
            // _uiManager is not a parameter here; it arrives through the OldInjection callback,
            // and Start reads it, so that callback must have run first.
            injectionCoordinator.InstallInterfaces(this);
            injectionCoordinator.Inject<UiManager>(OldInjection);
        }

        private void OldInjection(UiManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Works like Start non named method. Only for setup purposes
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _dynamicListOfItems = new List<MainMenuCarouselItem>();
            // Both fields now refer to one list, so changes made through either name, as in
            // CheckForDuplicates and CheckForRemainingCards, land in the same list.
            _dynamicListOfItems = _carouselItems;
            // The left arrow runs HandleRightButtonClicked, which moves the last item to the
            // front, and the right arrow runs HandleLeftButtonClicked, which moves the first item
            // to the back; AddTo ends each subscription with this component.
            _leftButton.OnClickAsObservable(false).Subscribe(_ => HandleRightButtonClicked()).AddTo(this);
            _rightButton.OnClickAsObservable(false).Subscribe(_ => HandleLeftButtonClicked()).AddTo(this);
            _playButton.OnClickAsObservable(false).Subscribe(_ => CenterButtonClicked()).AddTo(this);
            _brandManagementDataModel = ServiceLocator.Instance.SaveLibrary
                .GetSaveDataModel(SystemGuids.BrandManagement) as BrandManagementDataModel;
            _carouselAnimation = new CarouselAnimationController(_screenCoordinator).AddTo(this);
            // This order must match the slot constants, from index 0 (left placeholder) to index 4
            // (right placeholder).
            _visualElements = new List<VisualElement>
            {
                _leftPlaceholder,
                _leftCard,
                _centerCard,
                _rightCard,
                _rightPlaceholder
            };
        }

        /// <summary>
        /// Setup for getting the Universal Header Component
        /// </summary>
        private void Start()
        {
            // The header must be fetched first, because the EULA check updates it either directly
            // or through ShowMainMenu.
            _universalHeaderComponent = _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
            // SfeLicenseCheck is async void, so Start carries on while validation is awaited, and
            // the SFE card is added later only if validation succeeds.
            SfeLicenseCheck();
            SetDefaultCards();
            UpdateCarouselVisuals();
            UpdateInterfaceBasedOnEulaStatus();
        }

        /// <summary>
        /// Set the Header status depending if EULA is accepted or not.
        /// </summary>
        private void UpdateInterfaceBasedOnEulaStatus()
        {
            // Acceptance is marked by an "eulaaccepted" entry in the file at UninstallTokenPath;
            // without it the menu hides and the header switches to the licensing layout with an
            // Exit dropdown.
            if (!TextEntryWriter.EntryExists(UninstallTokenPath, EulaAccepted))
            {
                HideMainMenu();
                _universalHeaderComponent.UpdateHeaderComponents(UniversalHeaderComponent.HeaderLayoutType.Licensing,
                    DropDownPanel.DropdownType.Exit);
                return;
            }

            ShowMainMenu();
            _universalHeaderComponent.UpdateHeaderComponents(UniversalHeaderComponent.HeaderLayoutType.MainMenu);
        }

        /// <summary>
        /// Sets the Czurrent Carousel cards based on the list of items.
        /// </summary>
        private void SetDefaultCards()
        {
            //For best results add at least 4 cards to your carousel
            _leftPlaceholder.SetBackgroundImage(_dynamicListOfItems.Last().background);
            // Needs at least three items, since item 2 is read for the right card; with items A,
            // B, C, D, E the slots read E, A, B, C, D from the left placeholder to the right
            // placeholder.
            _leftCard.SetBackgroundImage(_dynamicListOfItems[LeftCardIndex - 1].background);
            _centerCard.SetBackgroundImage(_dynamicListOfItems[CenterCardIndex - 1].background);
            _rightCard.SetBackgroundImage(_dynamicListOfItems[RightCardIndex - 1].background);
            // With fewer than four items the right placeholder repeats item 0.
            _rightPlaceholder.SetBackgroundImage(_dynamicListOfItems.Count >= 4
                ? _dynamicListOfItems[RightPlaceholderCardIndex - 1].background
                : _dynamicListOfItems[0].background);

            // Starting positions follow the current order of _visualElements.
            _carouselAnimation.SetStartingPositions(_visualElements);
            // Insert on an existing child moves it, so placing the centre card just before the
            // last child draws it above every card before it.
            _carousel.Insert(_carousel.childCount-1, _visualElements[CenterCardIndex]);
        }
        
        /// <summary>
        /// Adds the SFE visual element to the Carousel
        /// </summary>
        [ContextMenu("Add SFE")]
        public void TestDeleteAfter()
        {
            AddSfeToMainMenu();
        }

        private async void SfeLicenseCheck()
        {
            var key = PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey);
            // Hyphens are removed before validation, so "AB-CD" is sent as "ABCD".
            key = key.Replace("-" , "");
            var isValidated = await _licensingController.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.SignatureFit, key);
            if (isValidated)
            {
                AddSfeToMainMenu();
            }
        }

        private void CenterButtonClicked()
        {
            // Any value outside the four handled features throws ArgumentOutOfRangeException.
            switch (_feature)
            {
                case ProFeatureType.PerformanceAnalysis:
                    OnPerformanceAnalysisClicked();
                    break;
                case ProFeatureType.SessionHistory:
                    OnSessionHistoryClicked();
                    break;
                case ProFeatureType.FocusedPractice:
                    OnFocusedPracticeClicked();
                    break;
                case ProFeatureType.SignatureFit:
                    OnSignatureFitClicked();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnPerformanceAnalysisClicked()
        {
            _playerSelectionController.HandlePlayeManagement();
            HideMainMenu();
        }

        private void OnSessionHistoryClicked()
        {
            // Loads the scene held in _sceneId and makes it active, then raises the event that
            // opens the session browser.
            _sceneHandler.LoadScene(new SceneLoadModel()
            {
                SceneId = _sceneId,
                SetActive = true
            });
            EventManager.Instance.InvokeBool<OnOpenSessionBrowserEvent>(true);
            HideMainMenu();
        }

        private void OnFocusedPracticeClicked()
        {
            
        }

        private void OnSignatureFitClicked()
        {
            // The static settings flag picks the rule that gates Signature Fit: clubs in stock for
            // the new system, included brands for the old one.
            if (BrandManagementSettings.useNewBrandManagementSystem)
            {
                if (_brandManagementDataModel.clubsInStock.Count == 0)
                {
                    _uiManager.CreatePage<TwoButtonsPopup>().
                        SetActive(true, CreateErrorData(SfeErrorTitleNewSystem, SfeErrorMessageNewSystem));
                    return;
                }

                StartSfe();
                return;
            }
            // The old system blocks when every brand is excluded; with maxBrandsCount 10 and 10
            // brands excluded, the error popup shows instead of SFE starting.
            if (_brandManagementDataModel.excludedBrands.Count >= _brandManagementDataModel.maxBrandsCount)
            {
                _uiManager.CreatePage<TwoButtonsPopup>().
                    SetActive(true, CreateErrorData(SfeErrorTitleOldSystem, SfeErrorMessageOldSystem));
                return;
            }

            StartSfe();
        }

        private void StartSfe()
        {
            // Subscribers to onSfeStartObservable are notified before player management and the
            // app-state change run.
            _onSfeStartSubject.OnNext(Unit.Default);
            _playerSelectionController.HandlePlayeManagement();
            EventManager.Instance.GetEvent<OnSetAppState>()
                .InvokeWithType<SignatureFitState>();

            // A failed club image check is logged and ignored, so SFE still starts.
            try
            {
                _clubImagesCoordinator.ValidateExistingClubImages();
            }
            catch (Exception)
            {
                this.Log("Failed to validate SFE files. Moving on.");
            }
        }

        private TwoButtonsPopupUiData CreateErrorData(string title, string message)
        {
            // All four strings are localised through LanguageProcessor; confirm opens brand
            // management and cancel has no callback.
            return new TwoButtonsPopupUiData
            {
                Title = LanguageProcessor.GetString(title),
                Message = LanguageProcessor.GetString(message),
                ConfirmButtonText = LanguageProcessor.GetString(ConfirmButtonText),
                CancelButtonText = LanguageProcessor.GetString(CancelButtonText),
                ConfirmCallback = OpenBrandManagementTab,
                CancelCallback = null
            };
        }

        private void OpenBrandManagementTab()
        {
            // Shows the settings page first, then raises the event that selects its brand
            // management tab.
            _uiManager.ShowPopup<MainSettingsPage>();
            EventManager.Instance.Invoke<OpenBrandManagementTabEvent>();
        }

        #region Carousel Logic

        // Carousel Functionality.
        /// <summary>
        /// Animates the carousel from <see cref="_visualElements"/>
        /// </summary>
        private void HandleLeftButtonClicked()
        {
            // The shadow moves first, then the incoming right card, both to just before the last
            // child, so the card ends up drawn above the shadow.
            _carousel.Insert(_carousel.childCount - 1, _dropShadow);
            _carousel.Insert(_carousel.childCount - 1, _visualElements[RightCardIndex]);
            _dropShadow.FadeToAndSetInteractive(1);
            _dropShadow.FadeToAndSetInteractive(0);
            // The shift, the list rotation and the redraw run one frame later (FrameDelay).
            Observable.TimerFrame(FrameDelay).Subscribe(_ =>
            {
                _carouselAnimation.ShiftCarouselLeft(_visualElements);
                _carouselAnimation.ScaleCenterCard(_visualElements);

                // Rotates the items left: A, B, C, D, E becomes B, C, D, E, A, so B shows on the
                // left, C in the centre and D on the right.
                var firstInList = _dynamicListOfItems[LeftPlaceholderCardIndex];
                _dynamicListOfItems.RemoveAt(LeftPlaceholderCardIndex);
                _dynamicListOfItems.Add(firstInList);

                // The slot elements rotate the same way: the old left placeholder element wraps
                // round to the right placeholder slot, and each index keeps its screen position.
                var firstElement = _visualElements[LeftPlaceholderCardIndex];
                _visualElements.RemoveAt(LeftPlaceholderCardIndex);
                _visualElements.Add(firstElement);

                // Only the placeholders get backgrounds here, because UpdateCarouselText sets the
                // visible cards after its delay; with B, C, D, E, A the left placeholder shows A
                // and the right placeholder shows E.
                _visualElements[LeftPlaceholderCardIndex]
                    .SetBackgroundImage(_dynamicListOfItems.Last().background);
                _visualElements[RightPlaceholderCardIndex].SetBackgroundImage(_dynamicListOfItems.Count >= 4
                    ? _dynamicListOfItems[RightPlaceholderCardIndex - 1].background
                    : _dynamicListOfItems[0].background);
                UpdateCarouselVisuals();
            });
        }
        
        /// <summary>
        /// Animates the carousel from <see cref="_visualElements"/>
        /// </summary>
        private void HandleRightButtonClicked()
        {
            // Mirrors HandleLeftButtonClicked, but here the incoming left card is raised above the
            // shadow.
            _carousel.Insert(_carousel.childCount-1, _dropShadow);
            _carousel.Insert(_carousel.childCount-1, _visualElements[LeftCardIndex]);
            _dropShadow.FadeToAndSetInteractive(1);
            _dropShadow.FadeToAndSetInteractive(0);
            Observable.TimerFrame(FrameDelay).Subscribe(_ =>
            {
                _carouselAnimation.ShiftCarouselRight(_visualElements);
                _carouselAnimation.ScaleCenterCard(_visualElements);

                // Rotates the items right: A, B, C, D, E becomes E, A, B, C, D, putting E in the
                // left card, A in the centre and B on the right.
                var lastInList = _dynamicListOfItems.Last();
                _dynamicListOfItems.Insert(LeftPlaceholderCardIndex, lastInList);
                _dynamicListOfItems.RemoveAt(_dynamicListOfItems.Count - 1);
                

                // The last slot element, the right placeholder, wraps round to slot 0.
                var lastElement = _visualElements.Last();
                _visualElements.Insert(LeftPlaceholderCardIndex, lastElement);
                _visualElements.RemoveAt(_visualElements.Count - 1);

                // With E, A, B, C, D the left placeholder gets D and the right placeholder gets C.
                _visualElements[LeftPlaceholderCardIndex]
                    .SetBackgroundImage(_dynamicListOfItems.Last().background);
                _visualElements[RightPlaceholderCardIndex].SetBackgroundImage(_dynamicListOfItems.Count >= 4
                    ? _dynamicListOfItems[RightPlaceholderCardIndex - 1].background
                    : _dynamicListOfItems[0].background);
                UpdateCarouselVisuals();
            });
        }

        private void SetActiveFeature(ProFeatureType feature)
        {
            _feature = feature;
            // FocusedPractice shows the lock sprite; every other feature shows the play sprite.
            _playButton.SetBackgroundImage(_feature == ProFeatureType.FocusedPractice ? _lockSprite : _playButtonSprite);
        }

        /// <summary>
        /// Sets the text for side cards and updates the cards itself.
        /// </summary>
        private void UpdateCarouselVisuals()
        {
            // The active feature comes from item 1, the centre card's item.
            SetActiveFeature(_dynamicListOfItems[CenterCardIndex - 1].feature);
            UpdateCarouselText();
        }

        /// <summary>
        /// Updates the center card's text based on the first three entries in <see cref="_carouselItems"/>
        /// </summary>
        private void UpdateCarouselText()
        {
            // Rotation moves card elements between slots, so the titles, highlights and play
            // button are re-parented into whichever elements now hold the left, centre and right
            // slots; Insert takes each one out of its old card.
            _visualElements[LeftCardIndex].Insert(1, _leftCardTitle);
            _visualElements[CenterCardIndex].Insert(1, _centerCardTitle);
            _visualElements[CenterCardIndex].Insert(2, _centerCardDescription);
            _visualElements[RightCardIndex].Insert(1, _rightCardTitle);
            _visualElements[LeftCardIndex].Insert(2, _leftHighlight);
            _visualElements[RightCardIndex].Insert(2, _rightHighlight);
            _visualElements[CenterCardIndex].Insert(3, _playButton);

            // Text is blanked and the play button and highlights are hidden, then all are filled
            // and shown by a DOTween sequence after DelayForShowingText (0.2 s).
            _leftCardTitle.text = "";
            _centerCardTitle.text = "";
            _rightCardTitle.text = "";
            _centerCardDescription.text = "";
            _playButton.style.opacity = 0f;
            _leftHighlight.style.opacity = 0f;
            _rightHighlight.style.opacity = 0f;
            DOTween.Sequence().AppendInterval(DelayForShowingText).OnComplete(() =>
            {
                // Titles are localised and upper-cased, and only the centre card gets a
                // description; items 0 to 2 also give their backgrounds to slots 1 to 3 here.
                _leftCardTitle.text = LanguageProcessor.GetString(_dynamicListOfItems[LeftCardIndex-1].titleKey).ToUpper();
                _centerCardTitle.text = LanguageProcessor.GetString(_dynamicListOfItems[CenterCardIndex-1].titleKey).ToUpper();
                _rightCardTitle.text = LanguageProcessor.GetString(_dynamicListOfItems[RightCardIndex-1].titleKey).ToUpper();
                _centerCardDescription.text = LanguageProcessor.GetString(_dynamicListOfItems[CenterCardIndex-1].descriptionKey);
                _visualElements[LeftCardIndex].SetBackgroundImage(_dynamicListOfItems[LeftCardIndex-1].background);
                _visualElements[CenterCardIndex].SetBackgroundImage(_dynamicListOfItems[CenterCardIndex-1].background);
                _visualElements[RightCardIndex].SetBackgroundImage(_dynamicListOfItems[RightCardIndex-1].background);
                _playButton.style.opacity = 1f;
                _leftHighlight.style.opacity = 1f;
                _rightHighlight.style.opacity = 1f;
            });
        }

        #endregion

        /// <summary>
        /// Makes sure that no duplicates exist in the Carousel. 
        /// </summary>
        private void CheckForDuplicates()
        {
            // The set uses MainMenuCarouselItem.Equals, so items with the same feature and
            // titleKey collapse to one, whatever their background or description.
            var uniqueItems = new HashSet<MainMenuCarouselItem>(_dynamicListOfItems);
            _dynamicListOfItems.Clear();
            _dynamicListOfItems.AddRange(uniqueItems);
            // Both fields name one list, so this second Clear and AddRange leave the same unique
            // items rather than a doubled list.
            _carouselItems.Clear();
            _carouselItems.AddRange(uniqueItems);
        }

        /// <summary>
        /// Jank but works
        /// </summary>
        private void CheckForRemainingCards()
        {
            // Both fields name one list, so two items become four after the first AddRange and
            // eight after the second, and one item becomes two and then four; three or more items
            // are left as they are.
            if (_carouselItems.Count <= MinCardAmount)
            {
                _carouselItems.AddRange(_carouselItems);
                _dynamicListOfItems.AddRange(_carouselItems);
            }
        }

        /// <summary>
        /// Fades in the MainMenu.
        /// </summary>
        public void ShowMainMenu()
        {
            // Picking mode Position lets the three buttons receive pointer events again after
            // HideMainMenu set them to Ignore.
            _container.FadeToAndSetInteractive(1f,true, quarterSecondDelay:QuarterSecondDelay);
            UpdateCarouselText();
            _playButton.pickingMode = PickingMode.Position;
            _leftButton.pickingMode = PickingMode.Position;
            _rightButton.pickingMode = PickingMode.Position;
            _universalHeaderComponent.UpdateHeaderComponents(UniversalHeaderComponent.HeaderLayoutType.MainMenu);
            _uiManager.OnShowComponentView(_viewKey);
        }
        
        /// <summary>
        /// Hides the MainMenu Button and fades it out.
        /// </summary>
        public void HideMainMenu()
        {
            // Ignore stops the three buttons from receiving clicks while the menu is faded out.
            _container.FadeToAndSetInteractive(0f,false, quarterSecondDelay:QuarterSecondDelay);
            _playButton.pickingMode = PickingMode.Ignore;
            _leftButton.pickingMode = PickingMode.Ignore;
            _rightButton.pickingMode = PickingMode.Ignore;
            _uiManager.OnHideComponentView(_viewKey);
        }

        /// <summary>
        /// Adds SFE to the Main Menu.
        /// </summary>
        public void AddSfeToMainMenu()
        {
            // Contains uses the feature-and-titleKey equality, so a repeated call adds no second
            // SFE card.
            if (!_dynamicListOfItems.Contains(_sfeCard))
            {
                CheckForDuplicates();
                _dynamicListOfItems.Add(_sfeCard);
                // One second later a right rotation moves the just-appended SFE card to the front,
                // into the left card slot.
                Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
                {
                    HandleRightButtonClicked();
                });
            }

            try
            {
                // Runs on every call, even when the card was already present; failures are logged
                // and ignored.
                _clubImagesCoordinator.InitiateClubDictionary();
            }
            catch (Exception)
            {
                this.Log("Failed to validate SFE files. Moving on.");
            }
        }

        /// <summary>
        /// Makes it so that the handler is passed to the controller.
        /// </summary>
        /// <param name="actionHandler"></param>
        public void SetActionHandler(IMainMenuActionHandler actionHandler)
        {
            // Set by MainMenuCoordinator.Setup.
            _actionHandler = actionHandler;
        }

        /// <summary>
        /// Removes the SFE card from MainMenu.
        /// </summary>
        public void RemoveSfe()
        {
            // Remove matches by feature and titleKey; if two or fewer items remain the list is
            // padded first, so SetDefaultCards has the three items it indexes.
            _dynamicListOfItems.Remove(_sfeCard);
            CheckForRemainingCards();
            SetDefaultCards();
            UpdateCarouselVisuals();
        }

        /// <summary>
        /// If selected language is changed this can be used to apply a new translation.
        /// </summary>
        public void UpdateMenuText()
        {
            // Re-reads every title and the description through LanguageProcessor.
            UpdateCarouselText();
        }
    }
}
