/*
 * Drives one shot row in a path tree: it shows the shot number, a chosen parameter value with its
 * unit, an enable toggle and a target-hit background tint, and lets the user slide the row
 * sideways to reveal edit and delete buttons. Initialize takes the view model, fills the labels,
 * subscribes to view-model, display-setting, language and target-mode events, builds the list of
 * sliding elements and measures the drag range in screen pixels; Terminate removes those
 * subscriptions. A left press sets _dragging, which Update turns each frame into a 0–1 slide
 * fraction, or into opening the shot menu if the mouse is held nearly still long enough. On
 * release, the AutoPosition coroutine snaps the row to 0 or 1. _currentDragPercentile is the
 * shared state that every element placement reads.
 */
using DG.Tweening;
using Zenlanix;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using Zenlanix.EventSystem;

namespace Zenlanix.PathTree.ViewModel
{
    public class ShotNodeComponent : NodeComponent
    {
        [SerializeField] private AnimationCurve _autoPositionCurve;

        /// <summary>
        /// One curve per entry of _elements, indexed alongside _startPositions and _endPositions,
        /// mapping slide fraction to alpha; each of these arrays needs at least as many entries as
        /// _elements (five) or Update and AutoPosition index out of range.
        /// </summary>
        [SerializeField] private AnimationCurve[] _alphaTransitions;

        /// <summary>
        /// Mouse x distance in screen pixels that covers a full slide from 0 to 1; SetDragRange
        /// overwrites this starting value during Initialize.
        /// </summary>
        private float _dragRange = 3f;
        

        [SerializeField] private Button _editButton;

        [SerializeField] private Button _deleteButton;

        private CamerasController _camerasController;

        /// <summary>
        /// Kept so a new snap or revert can stop the running one first, leaving only one coroutine
        /// writing _currentDragPercentile.
        /// </summary>
        private Coroutine _autoPositionCoroutine;

        /// <summary>
        /// Prefab instantiated as a child of this node by OpenShotMenu on right click or long
        /// press.
        /// </summary>
        [SerializeField] private GameObject _shotMenu;

        [SerializeField] private GameObject _selectedBackground;
        /// <summary>
        /// The five objects that slide and fade together; filled in Initialize, the same method
        /// that subscribes the mouse handlers able to start a drag.
        /// </summary>
        private GameObject[] _elements;

        [SerializeField] private HoverStateComponent _hoverStateComponent;

        [SerializeField] private Image _imageBackground;
        [SerializeField] private Image _imageSelectedBackground;

        /// <summary>
        /// Source of press, release and right-click events; its MouseIsOver flag lets Update tell a
        /// click elsewhere from a click on this row.
        /// </summary>
        [SerializeField] private MouseInputHandler _mouseInputHandler;

        [SerializeField] private ShotNodeToggleComponent _compSwapImage;
        private ShotNodeViewModel _shotNodeViewModel;

        [SerializeField] private TMP_Text _textShotNumber;
        [SerializeField] private TMP_Text _textParameterField;

        /// <summary>
        /// Anchors for fraction 0 and 1: element i is lerped between _startPositions[i] and
        /// _endPositions[i]; the pair at index 1 also defines the drag range.
        /// </summary>
        [SerializeField] private Transform[] _startPositions;
        [SerializeField] private Transform[] _endPositions;

        private ShotGroupTargetGreenController _shotGroupGreenController;

        /// <summary>
        /// Set in Initialize: selected colours are white, unselected ones use the theme's header
        /// text colour.
        /// </summary>
        private Color _colorSelectedName;
        private Color _colorUnselectedName;
        private Color _colorSelectedParameter;
        private Color _colorUnselectedParameter;
        private Color _colorBackgroundImage;

        /// <summary>
        /// Screen position at the press; the slide mapping in Update is anchored to its x.
        /// </summary>
        private Vector3 _startingMousePosition;

        /// <summary>
        /// Previous frame's mouse position, used only to add up _totalMouseMovement during hold
        /// detection.
        /// </summary>
        private Vector3 _lastMousePosition;

        /// <summary>
        /// True from an accepted left press until release or a long-press menu; while true Update
        /// drives the slide and any running AutoPosition exits.
        /// </summary>
        private bool _dragging;

        /// <summary>
        /// Last TargetHit value reported for this shot by the target-mode event.
        /// </summary>
        private bool _isTargetModeHit;
        
        /// <summary>
        /// While true the press may still become a long press; it turns false once total movement
        /// reaches HoldToOpenDistanceThreshold, so a real drag does not open the menu.
        /// </summary>
        private bool _checkForMouseHold;

        /// <summary>
        /// Slide fraction, 0 at the start anchors and 1 at the end anchors; it persists between
        /// drags so the next drag resumes from it.
        /// </summary>
        private float _currentDragPercentile;

        /// <summary>
        /// Fraction at the moment of the press, so dragging an already open row continues from
        /// where it is.
        /// </summary>
        private float _startingDragPercentile;

        /// <summary>
        /// Pixels of mouse travel summed frame by frame since the press.
        /// </summary>
        private float _totalMouseMovement;

        /// <summary>
        /// Seconds since the press while hold detection is active.
        /// </summary>
        private float _mouseHoldTimeElapsed;

        private const float AutoPositionDuration = 0.25f;
        /// <summary>
        /// Holding for 0.5 s while moving less than 5 pixels in total opens the shot menu instead
        /// of dragging.
        /// </summary>
        private const float HoldToOpenShotMenuDuration = 0.5f;

        private const float HoldToOpenDistanceThreshold = 5f;
        
        /// <summary>
        /// Alpha of a green target-hit background: 0.75 on the white theme, 0.25 otherwise.
        /// </summary>
        private const float  ShotGroupBGColorAlphaLow = 0.25f;
        
        private const float ShotGroupBGColorAlphaHigh = 0.75f;

        // Zenject dependencies
        private IUiManager _uiManager;
        private DataSystem.DataSystemFacade _dataSystemFacade;

        // Zenject Constructor/Injections
        // This is implicitly executed after Awake and before Start
        [Inject]
        private void Constructor(
            CamerasController camerasController,
            ShotGroupTargetGreenController shotGroupGreenController,
            IUiManager uiManager,
            DataSystem.DataSystemFacade dataSystemFacade)
        {
            _camerasController = camerasController;
            _shotGroupGreenController = shotGroupGreenController;
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
        }


        /// <summary>
        /// Runs in the editor when serialized values change, passing every required reference and
        /// both anchor arrays to HandleNullChecks.
        /// </summary>
        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[]
            {
                _editButton,
                _deleteButton,
                _shotMenu,
                _selectedBackground,
                _hoverStateComponent,
                _imageBackground,
                _imageSelectedBackground,
                _mouseInputHandler,
                _compSwapImage,
                _textShotNumber,
                _textParameterField
            });


            // The Transform arrays are upcast to UnityEngine.Object[] so they fit the same
            // helper's parameter type.
            UnityEngine.Object[] startPosList = _startPositions;
            ExtensionMethods.HandleNullChecks(startPosList);
            UnityEngine.Object[] endPosList = _endPositions;
            ExtensionMethods.HandleNullChecks(endPosList);
        }

        private void Update()
        {
            if (_dragging)
            {
                var mousePosition = Input.mousePosition;


                // Hold detection runs before the slide; when the hold time is reached first, the
                // drag ends, the menu opens and the return skips this frame's slide update.
                if (_checkForMouseHold)
                {
                    _totalMouseMovement += Vector3.Distance(mousePosition, _lastMousePosition);
                    _lastMousePosition = mousePosition;
                    _mouseHoldTimeElapsed += Time.deltaTime;


                    if (_mouseHoldTimeElapsed >= HoldToOpenShotMenuDuration)
                    {
                        _dragging = false;
                        OpenShotMenu();
                        return;
                    }

                    if (_totalMouseMovement >= HoldToOpenDistanceThreshold)
                    {
                        _checkForMouseHold = false;
                    }
                }

                // dist is the mouse x giving fraction 1 and maxDist the x giving 0, so moving left
                // opens the row. Example: range 200, press at x 500 with start fraction 0 gives
                // dist 300, maxDist 500; x 400 yields 0.5, x 300 yields 1, x 550 yields -0.25,
                // clamped to 0. At the press x the value equals the start fraction, so the row
                // does not jump.
                var dist = _startingMousePosition.x - (1f - _startingDragPercentile) * _dragRange;

                var maxDist = dist + _dragRange;

                var value = 1f - (mousePosition.x - dist) / (maxDist - dist);


                if (value > 1f)
                {
                    value = 1f;
                }
                else if (value < 0f)
                {
                    value = 0f;
                }


                _currentDragPercentile = value;


                // Places every element with its own anchors and alpha curve at the new fraction.
                for (var i = 0; i < _elements.Length; i++)
                {
                    SetElementPositionAndOpacity(_elements[i], _startPositions[i].position,
                        _endPositions[i].position,
                        _alphaTransitions[i]);
                }
            }
            else
            {
                // When not dragging, a left click anywhere outside this row animates it back
                // closed.
                if (Input.GetMouseButtonDown(0) && !_mouseInputHandler.MouseIsOver)
                {
                    RevertSlidePosition();
                }
            }
        }


        /// <summary>
        /// Order matters: base.Initialize sets modelObject, the checks throw when there is no model
        /// object or no shot, labels are filled from the current shot, subscriptions keep them
        /// current, and SetDragRange runs last because it needs the isometric camera and page
        /// canvas.
        /// </summary>
        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);

            // The as cast yields null for any other view-model type.
            _shotNodeViewModel = viewModel as ShotNodeViewModel;

            if (modelObject == null)
            {
                throw new ArgumentNullException("modelObject was null on Initialize");
            }

            if (_shotNodeViewModel.Shot == null)
            {
                throw new InvalidCastException("modelObject could not be cast to PerformanceShot");
            }


            _colorSelectedName = Color.white;
            _colorSelectedParameter = Color.white;

            _colorUnselectedName = _colorUnselectedParameter = ServiceLocator.Instance.ColorChangeController
                .GetColor<DefaultLayoutPage>(ContentTypes.headerText);


            var shot = _shotNodeViewModel.Shot;
            SetShotNumber(shot);
            SetParameter(shot, _shotNodeViewModel.ShotParameter);
            SetTargetHit();
            SetEnabled(shot.Enabled);
            SetColor();
            Subscribe();

            // Order must match the anchor arrays and _alphaTransitions index by index.
            _elements = new GameObject[]
            {
                _compSwapImage.gameObject,
                _textShotNumber.gameObject,
                _textParameterField.gameObject,
                _editButton.gameObject,
                _deleteButton.gameObject
            };

            SetDragRange();
        }

        /// <summary>
        /// Removes every handler added by Subscribe; without it the shared services and event
        /// manager keep calling into this component after it is torn down.
        /// </summary>
        public override void Terminate()
        {
            base.Terminate();
            Unsubscribe();
        }

        /// <summary>
        /// Animates the row back to fraction 0. Unity cannot start a coroutine on an inactive
        /// GameObject, hence the early return.
        /// </summary>
        public void RevertSlidePosition()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (_autoPositionCoroutine != null)
            {
                StopCoroutine(_autoPositionCoroutine);
            }

            _autoPositionCoroutine = StartCoroutine(AutoPosition(0));
        }

        /// <summary>
        /// Sets the toggle and picks the text colour: shotNodeText when enabled,
        /// unactiveEyeUnselected when not. Setting isOn through the property also raises the
        /// Toggle's onValueChanged event.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            _compSwapImage.GetComponent<Toggle>().isOn = enabled;

            if (enabled)
            {
                _textShotNumber.color =
                    _textParameterField.color =
                        ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(
                            ContentTypes.shotNodeText);
            }
            else
            {
                _textShotNumber.color =
                    _textParameterField.color =
                        ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(
                            ContentTypes.unactiveEyeUnselected);
            }
        }


        /// <summary>
        /// Only Color.green gets a visible alpha; any other colour becomes fully transparent, so
        /// passing Color.white clears the tint. Example: green on the white theme becomes (0, 1, 0,
        /// 0.75).
        /// </summary>
        public void SetBackgroundColorTargetMode(Color color)
        {
            if (_imageBackground == null)
            {
                return;
            }

            bool whiteThemeSelected =
                ServiceLocator.Instance.ColorChangeController.CheckTheme<WhiteColorTheme>();

            var selectableBg = _imageBackground.GetComponent<Toggle>() as Selectable;

            // ColorBlock is a struct, so the changed copy has to be assigned back to colors to
            // take effect.
            var colorBlock = selectableBg.colors;
            if (color == Color.green)
            {
                color.a = whiteThemeSelected
                    ? ShotGroupBGColorAlphaHigh
                    : ShotGroupBGColorAlphaLow;
            }
            else
            {
                color.a = 0f;
            }

            colorBlock.normalColor = color;
            colorBlock.selectedColor = color;
            colorBlock.pressedColor = color;
            selectableBg.colors = colorBlock;

            _imageBackground.color = color;
        }

        /// <summary>
        /// Ignored while the tree is collapsed or any sessions are selected; otherwise starts a
        /// drag and resets the long-press counters.
        /// </summary>
        public void HandleLeftClick()
        {
            if (!_shotNodeViewModel.IsShotTreeExpanded)
            {
                return;
            }

            if (ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count > 0)
            {
                return;
            }

            _dragging = true;

            _checkForMouseHold = true;
            _mouseHoldTimeElapsed = 0f;
            _totalMouseMovement = 0f;

            _startingMousePosition = Input.mousePosition;
            _lastMousePosition = _startingMousePosition;

            _startingDragPercentile = _currentDragPercentile;
        }

        /// <summary>
        /// Ends a drag and snaps an in-between fraction to the nearer end: 0.6 goes to 1, and 0.5
        /// goes to 0 because the test is strictly greater than 0.5.
        /// </summary>
        public void HandleLeftClickUp()
        {
            if (ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count > 0)
            {
                return;
            }

            if (_dragging && _shotNodeViewModel.IsShotTreeExpanded)
            {
                _dragging = false;

                if (_currentDragPercentile != 0 && _currentDragPercentile != 1)
                {
                    float newTarget = (_currentDragPercentile > 0.5f) ? 1 : 0;


                    if (_autoPositionCoroutine != null)
                    {
                        StopCoroutine(_autoPositionCoroutine);
                    }


                    _autoPositionCoroutine = StartCoroutine(AutoPosition(newTarget));
                }
            }
        }

        /// <summary>
        /// Reads the enabled state back from the toggle that SetEnabled writes.
        /// </summary>
        public bool GetEnabled()
        {
            return _compSwapImage.GetComponent<Toggle>().isOn;
        }


        /// <summary>
        /// Measures the screen-space x gap between the index 1 anchors through the isometric
        /// camera, then multiplies by the page canvas scaleFactor. Example: anchors at x 120 and
        /// 320 with scale 1.5 give 300.
        /// </summary>
        private void SetDragRange()
        {
            var camItemForCameras = _camerasController.GetCamerasByType<IsometricViewCameraItem>();
            var mainCam = camItemForCameras.GetCamera();
            if (camItemForCameras == null || mainCam == null)
            {
                throw new ArgumentNullException("Camera main is null on " + gameObject.name);
            }

            _dragRange = mainCam.WorldToScreenPoint(_endPositions[1].position).x -
                         mainCam.WorldToScreenPoint(_startPositions[1].position).x;

            _dragRange *= _uiManager.GetElement<DefaultLayoutPage>().page.GetComponent<Canvas>()
                .scaleFactor;
        }

        /// <summary>
        /// Each += here pairs with a -= in Unsubscribe; calling this twice would make every handler
        /// run twice.
        /// </summary>
        private void Subscribe()
        {
            _shotNodeViewModel.OnEnable += HandleOnEnable;
            _shotNodeViewModel.OnSetShotParameter += HandleOnSetShotParameter;
            _shotNodeViewModel.OnShotUpdated += HandleShotUpdated;
            _shotNodeViewModel.OnParentEnabledForComparison += HandleParentEnabledForComparison;
            _shotNodeViewModel.OnShotTreeExpansion += HandleOnShotTreeExpansion;

            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += HandlePolarityChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange += HandleSpinDisplayChange;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
            // The same event object is fetched again in Unsubscribe; its int event triggers a full
            // target recheck, its object event carries the shot that changed.
            OnTargetModeShotOnTarget eventHandler = EventSystem.EventManager.Instance.GetEvent<OnTargetModeShotOnTarget>();
            eventHandler.intEvent += UpdateHitShots;
            eventHandler.objectEvent += HandleTargetModeHit;

            _deleteButton.onClick.AddListener(DeleteButtonClicked);
            _editButton.onClick.AddListener(EditButtonClicked);


            _mouseInputHandler.OnLeftClick += HandleLeftClick;
            _mouseInputHandler.OnLeftClickReleased += HandleLeftClickUp;
            _mouseInputHandler.OnRightClick += HandleRightClick;
        }


        private void Unsubscribe()
        {
            _shotNodeViewModel.OnEnable -= HandleOnEnable;
            _shotNodeViewModel.OnSetShotParameter -= HandleOnSetShotParameter;
            _shotNodeViewModel.OnShotUpdated -= HandleShotUpdated;
            _shotNodeViewModel.OnParentEnabledForComparison -= HandleParentEnabledForComparison;
            _shotNodeViewModel.OnShotTreeExpansion -= HandleOnShotTreeExpansion;


            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= HandlePolarityChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleSpinDisplayChange;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;
            OnTargetModeShotOnTarget eventHandler = EventSystem.EventManager.Instance.GetEvent<OnTargetModeShotOnTarget>();
            eventHandler.intEvent -= UpdateHitShots;
            eventHandler.objectEvent -= HandleTargetModeHit;
            _mouseInputHandler.OnLeftClick -= HandleLeftClick;
            _mouseInputHandler.OnLeftClickReleased -= HandleLeftClickUp;
            _mouseInputHandler.OnRightClick -= HandleRightClick;


            _deleteButton.onClick.RemoveListener(DeleteButtonClicked);
            _editButton.onClick.RemoveListener(EditButtonClicked);
        }

        /// <summary>
        /// Forwards the view model's enable flag to the toggle and text colours.
        /// </summary>
        private void HandleOnEnable(object sender, bool select)
        {
            SetEnabled(select);
        }

        private void HandleOnSetShotParameter(object sender, ShotParameter shotParameter)
        {
            SetParameter(_shotNodeViewModel.Shot, shotParameter);
        }


        private void HandleOnShotTreeExpansion(object sender, bool isExpanded)
        {
        }

        /// <summary>
        /// Broadcast to every node; only the node whose own shot equals the reported one reacts.
        /// </summary>
        private void HandleTargetModeHit(object shot)
        {
            var newShot = shot as PerformanceShot;
            if (newShot != null && newShot == _shotNodeViewModel.Shot)
            {
                _isTargetModeHit = newShot.TargetHit;

                SetBackgroundColorTargetMode(_isTargetModeHit ? Color.green : Color.white);
            }
        }

        /// <summary>
        /// Unit system, polarity, spin display and language all change how the parameter is
        /// formatted, so each one re-renders it.
        /// </summary>
        private void HandleUnitSystemChange(UnitSystem system)
        {
            ParameterReset();
        }

        private void HandlePolarityChange(Polarity polar)
        {
            ParameterReset();
        }

        private void HandleSpinDisplayChange(SpinDisplay spin)
        {
            ParameterReset();
        }

        private void HandleLanguageChange(string lang)
        {
            ParameterReset();
        }

        private void ParameterReset()
        {
            SetParameter(_shotNodeViewModel.Shot, _shotNodeViewModel.ShotParameter);
        }


        /// <summary>
        /// Queued to the main-thread dispatcher so the UI writes happen on Unity's main thread
        /// whatever thread raises the event.
        /// </summary>
        private void HandleShotUpdated(object sender, EventArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                SetShotNumber(_shotNodeViewModel.Shot);
                SetParameter(_shotNodeViewModel.Shot, _shotNodeViewModel.ShotParameter);
                SetTargetHit();
            });
        }

        /// <summary>
        /// Uses the view model's IsEnabled rather than the event argument.
        /// </summary>
        private void HandleParentEnabledForComparison(object sender, bool selectedForComparison)
        {
            SetEnabled(_shotNodeViewModel.IsEnabled);
        }

        /// <summary>
        /// The int argument is ignored; the hit state is recomputed from the shot.
        /// </summary>
        private void UpdateHitShots(int obj)
        {
            SetTargetHit();
        }

        private void SetColor()
        {
            _imageSelectedBackground.color = ServiceLocator.Instance.ColorChangeController
                .GetColor<DefaultLayoutPage>(ContentTypes.backgroundShotTreeShotElement);
        }


        /// <summary>
        /// Example: ShotNumber 7 shows "#7".
        /// </summary>
        private void SetShotNumber(PerformanceShot shot)
        {
            if (shot == null)
            {
                return;
            }

            _textShotNumber.text = "#" + shot.ShotNumber;
        }


        /// <summary>
        /// Opens a confirm panel; the shot is deleted only from the confirm callback, and cancel
        /// has no action.
        /// </summary>
        private void DeleteButtonClicked()
        {
            UnityEngine.Events.UnityAction onClickConfirm = () =>
            {
                _dataSystemFacade.DeleteShot(_shotNodeViewModel.Shot, false);
            };
            // The key is uppercased before lookup, so translations are looked up under the
            // uppercase text.
            string title = LanguageProcessor.GetStringWithTokens("Permanently delete shot #{0}?".ToUpper(),
                new List<string> { _shotNodeViewModel.Shot.ShotNumber.ToString() });
            string desc = LanguageProcessor.GetString("This action is non reversible".ToUpper());
            string confStr = LanguageProcessor.GetString("DELETE");
            string cancelStr = LanguageProcessor.GetString("CANCEL");
            
            _uiManager
                .GetElement<DefaultLayoutPage>().page.GetComponent<ConfirmPanelController>()
                .CreateConfirmPanel(title, desc, confStr, cancelStr, onClickConfirm, null);
        }

        private void EditButtonClicked()
        {
            if (FeatureFlagController.UseNewClubSelection)
            {
                var shotGroup = _dataSystemFacade.GetActiveShotGroup();
                EventSystem.EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>().InvokeOpenClubAndTagMenu(
                    (int)(MenuType.editShot), true, shotGroup, null);
            }
            else
            {
                // The static field is set before the event fires so its listeners can read which
                // shot to edit.
                ShotMenu.CurrentlyEditedShot = _shotNodeViewModel.Shot;
                EventSystem.EventManager.Instance.Invoke<OnEditShotEvent>();
            }
        }

        /// <summary>
        /// Writes the display value followed by the translated unit inside a TextMeshPro size tag.
        /// Example: value 245.3 and unit U give "245.3 &lt;size=12&gt;U&lt;/size&gt;". Nothing
        /// changes when there is no shot or no data info.
        /// </summary>
        private void SetParameter(PerformanceShot shot, ShotParameter parameter)
        {
            if (shot == null)
            {
                return;
            }

            var paramInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, parameter);


            if (paramInfo == null)
            {
                return;
            }

            var displayValue = paramInfo.DisplayValue();

            _textParameterField.text =
                $"{displayValue} <size=12>{LanguageProcessor.GetString(paramInfo.GetUnit())}</size>";
        }

        /// <summary>
        /// Only for target-practice shots: in imperial display the distance is scaled by
        /// ImperialMetricConversionValue, then a distance less than or equal to TargetRadius counts
        /// as a hit and tints the row green.
        /// </summary>
        private void SetTargetHit()
        {
            if (!_shotNodeViewModel.Shot.UsesTargetPractice)
            {
                return;
            }

            float targetRadiusYards = _shotNodeViewModel.Shot.TargetRadius;
            float distanceToTargetYards = ServiceLocator.Instance.ViewDataFactory
                .GetDataInfoFromShot(_shotNodeViewModel.Shot, ShotParameter.DistanceToTarget).GetValue();

            if (ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial)
            {
                distanceToTargetYards *= FSXMath.UnitLibrary.ImperialMetricConversionValue;
            }

            var targetHit = distanceToTargetYards <= targetRadiusYards;
            SetBackgroundColorTargetMode(targetHit ? Color.green : Color.white);
        }

        /// <summary>
        /// Lerps the element to the current fraction; the curve's alpha only decides whether the
        /// element is active, hiding it at 0. Elements with neither an Image nor a
        /// ShotNodeToggleComponent are moved but never hidden.
        /// </summary>
        private void SetElementPositionAndOpacity(GameObject element, Vector3 startPosition,
            Vector3 endPosition, AnimationCurve alphaCurve)
        {
            element.transform.position = Vector3.Lerp(startPosition, endPosition, _currentDragPercentile);

            var newColor = new Color();
            if (element.GetComponent<Image>())
            {
                newColor.a = alphaCurve.Evaluate(_currentDragPercentile);
            }
            else if (element.GetComponent<ShotNodeToggleComponent>())
            {
                var toggle = element.GetComponent<ShotNodeToggleComponent>();
                newColor.a = alphaCurve.Evaluate(_currentDragPercentile);
                newColor.a = alphaCurve.Evaluate(_currentDragPercentile);
            }
            else
            {
                return;
            }

            element.SetActive(newColor.a > 0);
        }

        private void HandleRightClick()
        {
            if (ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count == 0)
            {
                OpenShotMenu();
            }
        }


        /// <summary>
        /// Creates a new menu instance on each call as the last child of this node, so it draws on
        /// top, placed at the node's local origin.
        /// </summary>
        private void OpenShotMenu()
        {
            var shotMenu = Instantiate(_shotMenu, transform);
            shotMenu.transform.SetAsLastSibling();
            shotMenu.GetComponent<ShotMenu>().Initialize(_shotNodeViewModel.Shot);
            shotMenu.transform.position = Vector3.zero;
            shotMenu.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Moves the fraction linearly to the target over AutoPositionDuration, stopping at once if
        /// a new drag begins. Example: from 0.7 towards 1, after 0.1 s the fraction is 0.82.
        /// </summary>
        private IEnumerator AutoPosition(float targetDragPercentile)
        {
            var startDrag = _currentDragPercentile;

            var elapsedTime = 0f;

            while (true)
            {
                if (_dragging)
                {
                    yield break;
                }

                elapsedTime += Time.deltaTime;

                // The final step sets the exact target, so HandleLeftClickUp later sees a clean 0
                // or 1 and skips snapping.
                if (elapsedTime >= AutoPositionDuration)
                {
                    _currentDragPercentile = targetDragPercentile;


                    for (int i = 0; i < _elements.Length; i++)
                    {
                        SetElementPositionAndOpacity(_elements[i], _startPositions[i].position,
                            _endPositions[i].position,
                            _alphaTransitions[i]);
                    }

                    yield break;
                }

                _currentDragPercentile = startDrag + (elapsedTime / AutoPositionDuration) *
                    (targetDragPercentile - startDrag);

                for (int i = 0; i < _elements.Length; i++)
                {
                    SetElementPositionAndOpacity(_elements[i], _startPositions[i].position,
                        _endPositions[i].position,
                        _alphaTransitions[i]);
                }


                // Steps once per physics tick, while the elapsed time still comes from
                // Time.deltaTime.
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
