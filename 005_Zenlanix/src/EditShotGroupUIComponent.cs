/*
 * Connects an edit-shot-group screen to an EditShotGroupUIController. Its UI references are
 * exposed through properties, and the global EventManager events and the apply button are wired to
 * the controller. Zenject hands in the services through Constructor. Awake checks the required
 * references, builds the controller, initializes the tag filter and club visualizer, then
 * subscribes handlers chosen by _step. OnDestroy removes the same handlers and disposes the
 * controller, while Delete and ParentViewComponentHide are entry points for other UI.
 */
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.UiManagment;
using Zenlanix.Workflows;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;


using static Zenlanix.EnvironmentControl.EnvironmentController;
using Zenlanix.EnvironmentControl;
using Zenlanix.Extensions;

public class EditShotGroupUIComponent : MonoBehaviour
{
    /// <summary>
    /// These properties give the controller, which receives this component, read access to the
    /// serialized references; only this class can set them.
    /// </summary>
    public ClubTypeVisualizer ClubTypeVisualizer { get => _clubTypeVisualizer; private set => _clubTypeVisualizer = value; }
    public Image GroupColor { get => _groupColor; private set => _groupColor = value; }
    public ShotGroup CurrentShotGroup { get => _currentShotGroup; private set => _currentShotGroup = value; }
    public SubscriptionOptionsPageComponent SubscriptionOptionsPageComponent { get => _subscriptionOptionsPageComponent; private set => _subscriptionOptionsPageComponent = value; }
    public TagFilteringController TagFilteringController { get => _tagFilteringController; private set => _tagFilteringController = value; }
    public TMP_InputField AddTagInputField { get => _addTagInputField; private set => _addTagInputField = value; }
    public TMP_Text ClubType { get => _clubType; private set => _clubType = value; }
    public TMP_Text TagsText { get => _tagsText; private set => _tagsText = value; }
    public TMP_Text DateText { get => _dateText; private set => _dateText = value; }
    public ToggleGroupEx BallTypes { get => _ballTypes; private set => _ballTypes = value; }

    [SerializeField] private Button _applyButton;

    [SerializeField] private ClubTypeVisualizer _clubTypeVisualizer;
    private EditShotGroupUIController _controller;
    [SerializeField] private Image _groupColor;
    private ShotGroup _currentShotGroup;
    [SerializeField] private SubscriptionOptionsPageComponent _subscriptionOptionsPageComponent;
    [SerializeField] private TagFilteringController _tagFilteringController;
    [SerializeField] private TMP_InputField _addTagInputField;
    [SerializeField] private TMP_Text _clubType;
    [SerializeField] private TMP_Text _tagsText;
    [SerializeField] private TMP_Text _dateText;
    [SerializeField] private ToggleGroupEx _ballTypes;
    [SerializeField] private ViewComponent _parentViewComponent;
    /// <summary>
    /// Selects the stage this instance serves. Awake and OnDestroy use it to choose which events to
    /// subscribe to.
    /// </summary>
    [SerializeField] private EditShotGroupUIViewModel.Step _step;

    private EventManager _eventManagerInstance;
    private IGenericSessionDataSource _sessionDataSource;
    private IUiManager _uiManager;
    private EnvironmentController _environmentController;
    private ShotGroupColorRotator _shotGroupColorRotator;
    private DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Zenject calls this to supply the services. They are stored here and passed into the
    /// controller in Awake, so injection must have happened by then.
    /// </summary>
    [Inject]
    private void Constructor(IGenericSessionDataSource sessionDataSource, IUiManager uiManager, EnvironmentController environmentController,
        ShotGroupColorRotator shotGroupColorRotator, DataSystemFacade dataSystemFacade)
    {
        _sessionDataSource = sessionDataSource;
        _uiManager = uiManager;
        _environmentController = environmentController;
        _shotGroupColorRotator = shotGroupColorRotator;
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        // Only the references the controller relies on are checked here; _applyButton and
        // _parentViewComponent are tested for null where they are used.
        ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] {
            _clubTypeVisualizer,
            _groupColor,
            _tagFilteringController,
            _addTagInputField,
            _clubType,
            _tagsText,
            _dateText,
            _ballTypes
        } );

        // The controller is built after the checks and before any subscription, because every
        // handler below is one of its methods.
        _controller = new EditShotGroupUIController(this, _sessionDataSource, _uiManager, _environmentController, _shotGroupColorRotator, _dataSystemFacade);

        _tagFilteringController.Initialize();
        // ClubTypeVisualizer.Initialize is guarded, so its own Awake will not build the buttons a
        // second time.
        _clubTypeVisualizer.Initialize();

        // The three setup events are handled at every step.
        EventManager.Instance.GetEvent<OnSetupNewShotGroupEvent>().simpleEvent += _controller.SetupNewShotGroup;
        EventManager.Instance.GetEvent<OnSetupNewShotGroupInActiveSessionEvent>().simpleEvent += _controller.SetupNewShotGroupInActiveSession;
        EventManager.Instance.GetEvent<OnSetupShotEditingEvent>().simpleEvent += _controller.SetupShotEditing;

        // Only the creation-or-copy instance creates a group when OnCreateShotGroupEvent fires.
        if (_step == EditShotGroupUIViewModel.Step.CreationOrCopy)
        {
            EventManager.Instance.GetEvent<OnCreateShotGroupEvent>().simpleEvent += _controller.CreateShotGroup;
        }
        // The target-mode instance skips the target-mode switches, the name refresh on selection
        // and the colour picker.
        if (_step != EditShotGroupUIViewModel.Step.TargetMode)
        {
            EventManager.Instance.GetEvent<OnTargetModeCarryTotalChanged>().boolEvent += _controller.HandleTargetModeCarryTotalChange;
            EventManager.Instance.GetEvent<OnTargetModeStaticRandomModeChanged>().boolEvent += _controller.HandleTargetModeStaticRandomChange;
            // A club, tag or ball-type change refreshes the name. ClubComponent raises
            // OnClubSelectedEvent only when a club is turned on.
            EventManager.Instance.GetEvent<OnClubSelectedEvent>().simpleEvent += _controller.UpdateName;
            EventManager.Instance.GetEvent<OnToggleTagEvent>().simpleEvent += _controller.UpdateName;
            EventManager.Instance.GetEvent<OnBallTypeSelectedEvent>().simpleEvent += _controller.UpdateName;
            EventManager.Instance.GetEvent<OnColorPickerSelectedEvent>().colorAction += _controller.SetColorFromColorPicker;

            if (_step == EditShotGroupUIViewModel.Step.Editing)
            {
                // While editing, selecting a club also recomputes the group colour.
                EventManager.Instance.GetEvent<OnClubSelectedEvent>().simpleEvent += _controller.UpdateGroupColor;
            }
        }

        // Handled at every step, so ending a tag drag always refreshes the name.
        EventManager.Instance.GetEvent<OnTagDragEnd>().simpleEvent += _controller.UpdateName;
        EventManager.Instance.GetEvent<OnFillShotDataFieldsEvent>().objectEvent += _controller.FillShotDataFields;
        EventManager.Instance.GetEvent<OnClearTagAddFieldEvent>().simpleEvent += _controller.ClearTagAddField;

        if(_applyButton!=null)
        {
            // The click and, when present, the KeyboardEventListener both call CreateShotGroup, so
            // a key press acts like pressing the button.
            _applyButton.onClick.AddListener(_controller.CreateShotGroup);
            if (_applyButton.TryGetComponent<KeyboardEventListener>(out var listener))
            {
                listener.AddEvent(_controller.CreateShotGroup);
            }
        }
        
    }

    /// <summary>
    /// Mirrors Awake's step-dependent branches, so the EventManager singleton drops each handler of
    /// this controller when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnSetupNewShotGroupEvent>().simpleEvent -= _controller.SetupNewShotGroup;
        EventManager.Instance.GetEvent<OnSetupNewShotGroupInActiveSessionEvent>().simpleEvent -= _controller.SetupNewShotGroupInActiveSession;
        EventManager.Instance.GetEvent<OnSetupShotEditingEvent>().simpleEvent -= _controller.SetupShotEditing;

        if (_step == EditShotGroupUIViewModel.Step.CreationOrCopy)
        {
            EventManager.Instance.GetEvent<OnCreateShotGroupEvent>().simpleEvent -= _controller.CreateShotGroup;
        }
        if (_step != EditShotGroupUIViewModel.Step.TargetMode)
        {
            EventManager.Instance.GetEvent<OnTargetModeCarryTotalChanged>().boolEvent -= _controller.HandleTargetModeCarryTotalChange;
            EventManager.Instance.GetEvent<OnTargetModeStaticRandomModeChanged>().boolEvent -= _controller.HandleTargetModeStaticRandomChange;
            EventManager.Instance.GetEvent<OnClubSelectedEvent>().simpleEvent -= _controller.UpdateName;
            EventManager.Instance.GetEvent<OnToggleTagEvent>().simpleEvent -= _controller.UpdateName;
            EventManager.Instance.GetEvent<OnBallTypeSelectedEvent>().simpleEvent -= _controller.UpdateName;
            EventManager.Instance.GetEvent<OnColorPickerSelectedEvent>().colorAction -= _controller.SetColorFromColorPicker;

            if (_step == EditShotGroupUIViewModel.Step.Editing)
            {
                EventManager.Instance.GetEvent<OnClubSelectedEvent>().simpleEvent -= _controller.UpdateGroupColor;
                EventManager.Instance.GetEvent<OnToggleTagEvent>().simpleEvent -= _controller.UpdateGroupColor;
                EventManager.Instance.GetEvent<OnBallTypeSelectedEvent>().simpleEvent -= _controller.UpdateGroupColor;
            }
        }
        

        EventManager.Instance.GetEvent<OnTagDragEnd>().simpleEvent -= _controller.UpdateName;
        EventManager.Instance.GetEvent<OnFillShotDataFieldsEvent>().objectEvent -= _controller.FillShotDataFields;
        EventManager.Instance.GetEvent<OnClearTagAddFieldEvent>().simpleEvent -= _controller.ClearTagAddField;

        if (_applyButton!=null)
        {
            _applyButton.onClick.RemoveListener(_controller.CreateShotGroup);
            if (_applyButton.TryGetComponent<KeyboardEventListener>(out var listener))
            {
                listener.RemoveEvent(_controller.CreateShotGroup);
            }
        }

        // Disposal comes after every unsubscription, so no event reaches a disposed controller.
        _controller.Dispose();
    }

    public void Delete()
    {
        // The group is taken out of comparison first, then deleted through the data facade.
        ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(_currentShotGroup, false);
        _dataSystemFacade.DeleteShotGroup(_currentShotGroup);
    }

    public void ParentViewComponentHide()
    {
        // The parent view is optional; without it, this call does nothing.
        if (_parentViewComponent != null)
        {
            _parentViewComponent.Hide(false);
        }
    }
}
