/*
 * Drives a shared header bar through one entry point. UpdateHeaderComponents hides every panel
 * object, records which layout to return to, shows the elements for the requested layout, applies
 * its colors and dropdown controls, and then raises OnHeaderChange. Awake wires the buttons, finds
 * the color components, subscribes to view selection, applies the Default layout and asks for the
 * UiManager. Once injected, the UiManager's show and hide notifications drive the compare toggle.
 * HandleDisplayingPreviousMenu replays the cached layout and dropdown pair.
 */
using System;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using JetBrains.Annotations;
using SegmentAnalytics;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;
using WorkflowPages = Assets.Scripts.Zenlanix.Workflow.WorkflowStates;

#pragma warning disable CS0612 // Type or member is obsolete

public class UniversalHeaderComponent : InjectableMonoBehaviour, IPageComponent
{
    #region Enums

    /// <summary>
    /// Chooses which panels UpdateHeaderLayout shows and, for MainMenu, which color set
    /// SetColorScheme applies.
    /// </summary>
    public enum HeaderLayoutType
    {
        Default,
        DrivingRange,
        Report,
        Licensing,
        MainMenu,
        Settings,
    }

    #endregion

    #region Editable Properties

    [Header( "Universal Elements" )]

    #region Universal Elements

    [SerializeField] private Canvas _canvasComponent;

    [Header( "Header Properties" )]

    #region Header Properties

    [SerializeField] private Image _headerImage;
    [SerializeField] private Image _headerLogo;
    [SerializeField] private Image _headerBackground;
    [SerializeField] private Image _dropdownIcon;
    [SerializeField] private TMP_Text _dropdownText;

    /// <summary>
    /// Filled in Awake with TryGetComponent. SetColorScheme dereferences all four, so each image
    /// needs a ChangeColorComponent.
    /// </summary>
    private ChangeColorComponent _headerLogoColorComponent;
    private ChangeColorComponent _headerBackgroundColorComponent;
    private ChangeColorComponent _dropdownIconColorComponent;
    private ChangeColorComponent _dropdownTextColorComponent;

    private AnalyticsCoordinator _analyticsCoordinator;

    #endregion
    #endregion

    #region Left Panel Elements

    [Header( "Left Panel Elements" )]
    [SerializeField] private Transform _leftPanelContainer;
    [SerializeField] private GameObject _loadSessionButton;
    [SerializeField] private GameObject _reportButton;
    [SerializeField] private GameObject _compareToggle;
    [SerializeField] private Toggle _normalizationToggle;

    #endregion

    #region Right Panel Elements

    [Header( "Right Panel Elements" )]
    [SerializeField] private GameObject _performanceAnalysisButtonContainer;
    [SerializeField] private GameObject _imageDivider;
    [SerializeField] private GameObject _realTimeButton;

    [SerializeField] private GameObject _exitButton;
    [SerializeField] private GameObject _backToMainButton;
    [SerializeField] private GameObject _backButton;

    [SerializeField] private DropDownPanelComponent _dropDownPanelComponent;

    #endregion

    #endregion

    #region Non-Exposed Properties
    public delegate void HeaderChangeDelegate();
    public event HeaderChangeDelegate OnHeaderChange;

    public delegate void BackClickDelegate();
    public event BackClickDelegate OnBackClick;

    private HeaderLayoutType _currentHeaderLayout = HeaderLayoutType.Default;

    /// <summary>
    /// Cached by HandleCaching and replayed by HandleDisplayingPreviousMenu; OnShowComponentView
    /// also reads the layout half.
    /// </summary>
    private DropDownPanel.DropdownType _previousDropdownType = DropDownPanel.DropdownType.Default;
    private HeaderLayoutType _previousHeaderLayoutType = HeaderLayoutType.Default;
    /// <summary>
    /// Last view guid received from OnSelectViewEvent.
    /// </summary>
    private string _currentViewGuid;

    private UiManager _uiManager;

    /// <summary>
    /// Set near the end of Awake; UpdateHeaderComponents and SetColorScheme return early until
    /// then.
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// Blocks layouts other than MainMenu and Default until one of those two has been applied.
    /// Awake's own Default update opens it, and nothing shown closes it again.
    /// </summary>
    private bool _canChangeLayout;

    /// <summary>
    /// Tracks MainMenu being shown so the home-screen analytics event fires once per visit rather
    /// than on every reapplication; any other layout resets it.
    /// </summary>
    private bool _homeScreenShowing;

    public HeaderLayoutType CurrentHeaderLayoutType { get { return _currentHeaderLayout; } }

    #endregion

    #region Zenject

    [Inject]
    private void Inject( AnalyticsCoordinator analyticsCoordinator )
    {
        this._analyticsCoordinator = analyticsCoordinator;
    }

    /// <summary>
    /// Run by InjectionCoordinator once a UiManager is available. Notifications are handled on the
    /// main thread, and AddTo(this) disposes both subscriptions with this component.
    /// </summary>
    private void Injection( UiManager uiManager )
    {
        _uiManager = uiManager;

        _uiManager.OnShowComponentViewObservable.ObserveOnMainThread().Subscribe(OnShowComponentView).AddTo(this);
        _uiManager.OnHideComponentViewObservable.ObserveOnMainThread().Subscribe(this.OnHideComponentView).AddTo(this);
    }

    #endregion

    #region Event Listeners

    private void OnSelectView(string guid)
    {
    }

    #endregion

    #region Default MonoBehaviour Events

    private void Awake()
    {
        this.CheckForSerializeFieldNulls();

        ToggleHeaderImage( true );

        // Left Panel
        _loadSessionButton.GetComponent< Button >().onClick .AddListener( HandleLoadSessionClick );

        // Right Panel
        _exitButton.GetComponent< Button >().onClick .AddListener( HandleExitClick );
        _backButton.GetComponent< Button >().onClick .AddListener( HandleBackClick );
        _backToMainButton.GetComponent< Button >().onClick .AddListener( HandleBackToMainMenuButtonClick );

        _headerLogo.TryGetComponent( out _headerLogoColorComponent );
        _headerBackground.TryGetComponent( out _headerBackgroundColorComponent );
        _dropdownIcon.TryGetComponent( out _dropdownIconColorComponent );
        _dropdownText.TryGetComponent( out _dropdownTextColorComponent );

        // Settings Listeners
        EventManager.Instance.GetEvent< OnSelectViewEvent >() .stringEvent += this.DrivingRangeViewChanged;

        EventManager.Instance.GetEvent< OnSelectViewEvent >().stringEvent += this.OnSelectView;

        // Must be set before the update below, or UpdateHeaderComponents would return at once.
        _isInitialized = true;

        // Caches Default/DefaultNoSignOut as the first "previous" pair, hides the left and center
        // panels and the header image, and shows the exit button unless the iOS flag hides it.
        UpdateHeaderComponents( HeaderLayoutType.Default, DropDownPanel.DropdownType.DefaultNoSignOut );

        InjectionCoordinator.Instance.Inject< UiManager >( Injection );
     }
    /// <summary>
    /// Last recognized view name; names outside the four cases leave both it and the compare toggle
    /// unchanged.
    /// </summary>
    private string _currentView = "";
    /// <summary>
    /// The compare toggle is shown only for FlightView and ClubView, and only when the cached
    /// layout is not MainMenu. For example, with DrivingRange cached, "ClubView" turns it on, while
    /// "TableView" always turns it off.
    /// </summary>
    private void OnShowComponentView( string view )
    {
        switch (view)
        {
            case "Canvas-DefaultLayout":
                _currentView = view;
                _compareToggle.SetActive(false);
                break;

            case "FlightView":
                _currentView = view;
                _compareToggle.SetActive(_previousHeaderLayoutType != HeaderLayoutType.MainMenu);
                break;

            case "TableView":
                _currentView = view;
                _compareToggle.SetActive(false);
                break;

            case "ClubView":
                _currentView = view;
                _compareToggle.SetActive(_previousHeaderLayoutType != HeaderLayoutType.MainMenu);
                break;
        }
    }

    private void OnHideComponentView( string view )
    {
        // Ignores which view was hidden and reapplies the last shown one, restoring its
        // compare-toggle state.
        this.OnShowComponentView(_currentView);
    }

    private void OnDestroy()
    {
        // Left Panel
        _loadSessionButton.GetComponent< Button >().onClick .RemoveListener( HandleLoadSessionClick );

        // Right Panel
        _exitButton.GetComponent< Button >().onClick .RemoveListener( HandleExitClick );
        _backButton.GetComponent< Button >().onClick .RemoveListener( HandleBackClick );
        _backToMainButton.GetComponent< Button >().onClick .RemoveListener( HandleBackToMainMenuButtonClick );

        // Settings
        EventManager.Instance.GetEvent< OnSelectViewEvent >() .stringEvent -= this.DrivingRangeViewChanged;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The order matters: the reset hides everything first, the cache is updated before the layout
    /// changes, and the dropdown runs after the layout so it can override it. For example,
    /// DrivingRange shows the dropdown panel, then Exit with the iOS flag set hides it again.
    /// </summary>
    public void UpdateHeaderComponents( HeaderLayoutType headerType, DropDownPanel.DropdownType dropdownType = DropDownPanel.DropdownType.Default )
    {
        if( !_isInitialized )
        {
            return;
        }

        if( !_canChangeLayout && headerType != HeaderLayoutType.MainMenu && headerType != HeaderLayoutType.Default)
        {
            return;
        }

        _canChangeLayout = true;

        this.Log( string.Format( "UdpateHeader: {0}, dropdown: {1}", headerType, dropdownType ).Yellow().Bold().Italic().Target( 10 ) );

        _currentHeaderLayout = headerType;

        // Turns off every toggled element, so each layout below only needs to turn on what it
        // uses.
        ResetAllPanelObjects();

        HandleCaching( headerType, dropdownType );

        UpdateHeaderLayout( headerType );
        SetColorScheme( headerType );
        UpdateHeaderDropdown( dropdownType );

        OnHeaderChange?.Invoke();
    }

    public Transform GetLeftPanelContainer() =>_leftPanelContainer;

    #endregion

    #region Non-Public Methods

    /// <summary>
    /// Caching rules: a Back dropdown is never cached, Default and MainMenu always are, and other
    /// layouts are cached only for DrivingRange or an Exit dropdown. So (Report, Back) and (Report,
    /// Default) are not cached, while (Settings, Exit) and (DrivingRange, Analysis) are.
    /// </summary>
    private void HandleCaching( HeaderLayoutType headerType, DropDownPanel.DropdownType dropdownType )
    {
        if( dropdownType == DropDownPanel.DropdownType.Back )
        {
            return;
        }

        switch( headerType )
        {
            case HeaderLayoutType.Default:
            case HeaderLayoutType.MainMenu:
                break;

            default:
                if( headerType != HeaderLayoutType.DrivingRange && dropdownType != DropDownPanel.DropdownType.Exit )
                {
                    return;
                }
                break;
        }

        _previousHeaderLayoutType = headerType;
        _previousDropdownType = dropdownType;
    }

    /// <summary>
    /// The left panel, center panel and header image are not touched by the reset, so each case
    /// sets them explicitly; Report leaves the center panel as the previous layout left it.
    /// </summary>
    private void UpdateHeaderLayout( HeaderLayoutType headerType )
    {
        switch( headerType )
        {
            case HeaderLayoutType.Default:
                ToggleLeftPanelButtons( false );
                ToggleCenterPanelDisplay( false );
                ToggleHeaderImage( false );
                _homeScreenShowing = false;
                break;

            case HeaderLayoutType.Report:
                _leftPanelContainer.gameObject.SetActive( true );
                ToggleHeaderImage( true );
                _homeScreenShowing = false;
                break;

            case HeaderLayoutType.MainMenu:
                ToggleLeftPanelButtons( true );
                ToggleCenterPanelDisplay( true );
                _normalizationToggle.gameObject.SetActive(false);
                ToggleHeaderImage(false);
                _compareToggle.SetActive(false);

                // Tracks the home screen only on entry to MainMenu, not when MainMenu is applied
                // again.
                if( !_homeScreenShowing )
                {
                    this._analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen, "Home - Pro", new AnalyticsScreenData());
                }
                
                _homeScreenShowing = true;

                break;

            case HeaderLayoutType.Settings:
                ToggleLeftPanelButtons( true );
                ToggleCenterPanelDisplay( true );
                _normalizationToggle.gameObject.SetActive(false);
                ToggleHeaderImage(true);
                _homeScreenShowing = false;

                break;

            case HeaderLayoutType.DrivingRange:
                ToggleLeftPanelButtons( true );
                ToggleCenterPanelDisplay( true );
                DisplayDrivingRangeMenuButtons();
                ToggleHeaderImage( true );
                _homeScreenShowing = false;
                break;

            case HeaderLayoutType.Licensing:
                ToggleLeftPanelButtons( false );
                _normalizationToggle.gameObject.SetActive(false);
                ToggleHeaderImage( false );
                ToggleCenterPanelDisplay( false );
                _homeScreenShowing = false;
                break;

            // Reached only by values outside the declared enum members.
            default:
                Logger.LogError( $"Unhandled header type: {headerType}" );
                break;
        }
    }

    /// <summary>
    /// Default and Analysis pass the type to the dropdown panel and show it. DefaultNoSignOut and
    /// Exit show the exit button, or, when the iOS flag is set, hide both it and the dropdown
    /// panel. Back shows the back button.
    /// </summary>
    private void UpdateHeaderDropdown( DropDownPanel.DropdownType dropdownType )
    {
        switch( dropdownType )
        {
            case DropDownPanel.DropdownType.Default:
            case DropDownPanel.DropdownType.Analysis:
                _dropDownPanelComponent.UpdateDropdownType( dropdownType );
                ToggleDefaultDropdownButton( true );
                break;
            case DropDownPanel.DropdownType.DefaultNoSignOut:
            case DropDownPanel.DropdownType.Exit:
                if (FeatureFlagController.DisableUniversalHeaderExitButtonForiOS)
                {
                    ToggleExitButton(false);
                    ToggleDefaultDropdownButton(false);
                }
                else
                {
                    ToggleExitButton(true);
                }
                break;
            case DropDownPanel.DropdownType.Back:
                ToggleBackButton( true );
                break;

            default:
                Logger.LogError( $"Unhandled dropdown type: {dropdownType}" );
                break;
        }
    }

    #endregion

    #region Input Events

    public void HandleDisplayingPreviousMenu()
    {
        // Goes through the full update, so the replayed pair is checked by the layout gate and
        // cached again.
        UpdateHeaderComponents(_previousHeaderLayoutType, _previousDropdownType);

        if (_previousHeaderLayoutType == HeaderLayoutType.DrivingRange)
        {
            DrivingRangeViewChanged(_currentViewGuid);
        }
    }

    #endregion

    public GameObject GetPage() => gameObject;

    #region Element Movement Methods

    /// <summary>
    /// Enables or disables the Image component rather than its GameObject.
    /// </summary>
    private void ToggleHeaderImage( bool activeState ) => _headerImage.enabled = activeState;

    #endregion

    #region Header Manipulation Methods

    private void HandleLoadSessionClick() => EventManager.Instance.InvokeBool< OnOpenSessionBrowserEvent >( true );

    /// <summary>
    /// Creates a new EndSessionDialog page on each click.
    /// </summary>
    private void HandleBackToMainMenuButtonClick() => _uiManager.CreatePage< EndSessionDialog >().SetActive(true);

    private void HandleExitClick()
    {
        // Reuses an existing exit page when the UiManager already has one and creates it
        // otherwise.
        var page = _uiManager.GetElement< ExitApplicationPage >() ?? _uiManager.CreatePage< ExitApplicationPage >();
        page.SetActive( true );
    }

    /// <summary>
    /// MainMenu takes the last sprite or color from each component's array, so every array must be
    /// non-empty. The other layouts let each component apply its own local colors.
    /// </summary>
    private void SetColorScheme( HeaderLayoutType headerType )
    {
        if( !_isInitialized )
        {
            return;
        }

        switch( headerType )
        {
            case HeaderLayoutType.MainMenu:
                this._headerLogo.sprite = _headerLogoColorComponent.Sprites[_headerLogoColorComponent.Sprites.Length - 1];
                this._headerBackground.color = _headerBackgroundColorComponent.Colors[_headerBackgroundColorComponent.Colors.Length - 1];
                this._dropdownIcon.color = this._dropdownIconColorComponent.Colors[_dropdownIconColorComponent.Colors.Length - 1];
                this._dropdownText.color = _dropdownTextColorComponent.Colors[_dropdownTextColorComponent.Colors.Length - 1];
                break;

            default:
                this._headerLogoColorComponent.SetSprites();
                this._headerBackgroundColorComponent.SetLocalColors();
                this._dropdownIconColorComponent.SetLocalColors();
                this._dropdownTextColorComponent.SetLocalColors();
                break;
        }
    }

    /// <summary>
    /// Lets other code raise the same OnBackClick event as the back button.
    /// </summary>
    public void InvokeBackClick() => HandleBackClick();
    private void HandleBackClick() => OnBackClick?.Invoke();

    #endregion
    #region Element Control Methods

    /// <summary>
    /// Leaves the left panel container, header image and center panel alone; UpdateHeaderLayout
    /// sets those per layout.
    /// </summary>
    private void ResetAllPanelObjects()
    {
        _loadSessionButton.SetActive(false);
        _reportButton.SetActive(false);
        _compareToggle.SetActive(false);
        _normalizationToggle.gameObject.SetActive(false);

        _realTimeButton.SetActive(false);

        _exitButton.SetActive(false);
        _backButton.SetActive(false);

        _dropDownPanelComponent.gameObject.SetActive( false );

        _performanceAnalysisButtonContainer.gameObject.SetActive( false );
        _imageDivider.gameObject.SetActive( false );
    }

    private void ToggleDefaultDropdownButton( bool toggle) => _dropDownPanelComponent.gameObject.SetActive( toggle );
    private void ToggleExitButton( bool toggle ) => _exitButton.SetActive( toggle );
    private void ToggleBackButton( bool toggle ) => _backButton.SetActive( toggle );

    #endregion

    #region Left Panel

    private void ToggleLeftPanelButtons( bool toggle ) => _leftPanelContainer.gameObject.SetActive( toggle );

    #endregion

    #region Center Panel

    private void ToggleCenterPanelDisplay( bool toggle)
    {
        _headerBackground.gameObject.SetActive( toggle );
        _headerLogo.gameObject.SetActive( toggle );
    }

    #endregion

    #region Right Panel

    /// <summary>
    /// In SignatureFitState, the performance analysis container, load session and report buttons
    /// stay hidden and the compare toggle is forced off. In other states the three are shown, while
    /// the compare toggle stays as the reset left it until a view notification changes it.
    /// </summary>
    private void DisplayDrivingRangeMenuButtons()
    {
        _dropDownPanelComponent.gameObject.SetActive( true );
        _imageDivider.gameObject.SetActive( true );

        _performanceAnalysisButtonContainer.gameObject.SetActive( !ServiceLocator.Instance.AppWorkflowManager.CheckState< WorkflowPages.SignatureFitState >() );

        _loadSessionButton.SetActive( !ServiceLocator.Instance.AppWorkflowManager.CheckState< WorkflowPages.SignatureFitState >() );
        _reportButton.SetActive( !ServiceLocator.Instance.AppWorkflowManager.CheckState< WorkflowPages.SignatureFitState >() );

        if( ServiceLocator.Instance.AppWorkflowManager.CheckState< WorkflowPages.SignatureFitState >() )
        {
            _compareToggle.SetActive( false );
        }
    }
    #endregion

    private void DrivingRangeViewChanged( string guid ) => _currentViewGuid = guid;

}
