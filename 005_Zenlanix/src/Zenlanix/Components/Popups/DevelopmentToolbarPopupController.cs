/*
 * Runs a development toolbar that builds golf shot parameters from on-screen min/max input rows
 * and passes them to an IShotSimActionHandler, which simulates the shots or stops them. Nothing is
 * wired until SetActionHandler calls Initialize, which subscribes every control, creates one input
 * row per ShotFieldType from the prefab, and fills the rows with per-club ranges from
 * RandomShotConfiguration. Fields change in three ways: club ranges when the randomize toggle is
 * on, preset test values when it is off, or manual edits. GenerateShotFromInput turns the rows
 * into a RandomizerShot. The three slide-out panels are opened and closed by flipping a width or
 * top offset between fixed values.
 */
using System;
using System.Collections.Generic;
using QuickEye.UIToolkit;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;
using UniRx;
using System.Linq;
using DataSystem;
using PRIBEVIO;
using Zenlanix.EventSystem;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ShotSimulator;
using Sentry.Extensibility;


namespace Zenlanix.Components.Popups
{
    public class DevelopmentToolbarPopupController : PrefabControllerBase
    {
        /// <summary>
        /// Every [Q] field is dereferenced in Initialize without a null check, so all of them must
        /// be bound to their named elements before SetActionHandler runs.
        /// </summary>
        [Q("Toolbar")] private VisualElement _toolbar;
        [Q("ShotSimButton")] private Label _shotSimButton;
        [Q("ShotControlsContainer")] private VisualElement _shotControlsContainer;
        [Q("Shot1Button")] private AspectRatioButton _shot1Button;
        [Q("Shot5Button")] private AspectRatioButton _shot5Button;
        [Q("Shot10Button")] private AspectRatioButton _shot10Button;
        [Q("ClubDropdownField")] private DropdownField _clubDropdownField;
        [Q("MoreShotsButton")] private AspectRatioButton _moreShotsButton;
        [Q("InputFieldsButton")] private AspectRatioButton _inputFieldsButton;
        [Q("StopButton")] private AspectRatioButton _stopButton;
        [Q("ShotCountSliderContainer")] private VisualElement _shotCountSliderContainer;
        [Q("GoButton")] private AspectRatioButton _goButton;
        [Q("ShotSlider")] private SliderInt _shotSlider;
        [Q("Times2Toggle")] private Toggle _times2Toggle;
        [Q("RapidFireToggle")] private Toggle _rapidFireToggle;
        [Q("TestDropdownField")] private DropdownField _testDropdownField;
        [Q("TestGoButton")] private AspectRatioButton _testGoButton;
        [Q("InputControlsContainer")] private VisualElement _inputControlsContainer;
        [Q("InputFieldsContainer")] private VisualElement _inputFieldsContainer;
        [Q("ClearFieldsButton")] private AspectRatioButton _clearFieldsButton;
        [Q("RandomizeShotsToggle")] private Toggle _randomizeShotsToggle;
        [Q("SDKButton")] private Label _sdkButton;

        /// <summary>
        /// Cloned once for each ShotFieldType in Initialize, and the first child of each clone
        /// becomes that field's input row.
        /// </summary>
        [SerializeField] private VisualTreeAsset _prefab;
        /// <summary>
        /// Club name passed to RandomShotConfiguration as the lookup key. It is replaced by the
        /// saved PlayerPrefs value in Initialize and by each dropdown change.
        /// </summary>
        private string _defaultClub = "Dr";

        /// <summary>
        /// Width of the open shot controls panel. OnShotSimSelected treats this value as open and 0
        /// as closed.
        /// </summary>
        private const float _shotControlsWidth = 520;
        /// <summary>
        /// Percent top offsets for the hidden sub-panels. A top of 0 means shown, and the toggle
        /// handlers compare against these exact values.
        /// </summary>
        private const float _moreShotsTop = -100;
        private const float _inputFieldsTop = -100;

        /// <summary>
        /// One controller per ShotFieldType value, keyed by that value. Item1 of its pair is the
        /// minimum and Item2 the maximum. The Generate methods index it directly, so a missing key
        /// would throw.
        /// </summary>
        Dictionary<ShotFieldType, ShotSimMinMaxController> _inputFields = new Dictionary<ShotFieldType, ShotSimMinMaxController>();    
        RandomShotConfiguration _configurator;
        /// <summary>
        /// Configuration key for each field that SetFieldToClubType reads straight from the
        /// configurator. LaunchDirection is looked up under the Azimuth key. Any other field that
        /// SetFieldToClubType does not handle itself must have an entry here, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<ShotFieldType, string> _shotFieldTypeToString = new Dictionary<ShotFieldType, string>();

        /// <summary>
        /// Assigned only in SetActionHandler. The stop, SDK and shot handlers call it without
        /// checking for null.
        /// </summary>
        IShotSimActionHandler _actionHandler;
        public bool IsRapidFireOn => _rapidFireToggle.value;
        
        private const string StringFormat = "f2";

#region Tests

        /// <summary>
        /// Each preset is a list of (field, value) pairs. SetToTest zeroes every field first, so
        /// any field a preset leaves out goes out as 0.
        /// </summary>
        private List<Tuple<ShotFieldType, float>> _test1 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test2 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test3 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test4 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test5 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test6 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test7 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test8 = new List<Tuple<ShotFieldType, float>>();
        private List<Tuple<ShotFieldType, float>> _test9 = new List<Tuple<ShotFieldType, float>>();

        /// <summary>
        /// Filled by InitializeTests. SetToTest indexes it with the TestReference parsed from the
        /// dropdown text.
        /// </summary>
        private Dictionary<TestReference, List<Tuple<ShotFieldType, float>>> _testsList =
            new Dictionary<TestReference, List<Tuple<ShotFieldType, float>>>();

#endregion Tests
        
#region Constants

        /// <summary>
        /// Key names passed to RandomShotConfiguration. TotalSpin and AxisTilt have no field of
        /// their own and are used only to derive the back spin and side spin ranges.
        /// </summary>
        private const string ClubSpeed = "Club Speed";
        private const string ClubPath = "Club Path";
        private const string AngleOfAttack = "Angle of Attack";
        private const string FaceAngle = "Face Angle";
        private const string DynamicLoft = "Dynamic Loft";
        private const string LieAngle = "Lie Angle";
        private const string HorizontalImpact = "Horizontal Impact";
        private const string VerticalImpact = "Vertical Impact";
        private const string BallSpeed = "Ball Speed";
        private const string LaunchAngle = "Launch Angle";
        private const string Azimuth = "Azimuth";
        private const string BackSpin = "Back Spin";
        private const string SideSpin = "Side Spin";
        private const string TotalSpin = "Total Spin";
        private const string AxisTilt = "Axis Tilt";
#endregion Constants

        /// <summary>
        /// When true, shots carry both the min and max rows. When false, only the min values are
        /// sent.
        /// </summary>
        private bool _isRandomRange => _randomizeShotsToggle.value;


        private LeftMenuDataAggregator _leftMenuDataAggregator;

        /// <summary>
        /// Zenject method injection. The DataSystemFacade argument is accepted but not kept.
        /// </summary>
        [Inject]
        private void Injection(
            LeftMenuDataAggregator leftMenuDataAggregator,
            DataSystemFacade dataSystemFacade
        )
        {
            _leftMenuDataAggregator = leftMenuDataAggregator;
        }
        
        
        /// <summary>
        /// Must run exactly once. A second run would throw ArgumentException from the duplicate
        /// dictionary Adds here and in InitializeTests. Each AddTo(this) ties a subscription to
        /// this component's lifetime.
        /// </summary>
        protected void Initialize()
        {
            _shotSimButton.OnClickAsObservable().Subscribe((_) => OnShotSimSelected()).AddTo(this);
            _shot1Button.OnClickAsObservable().Subscribe((_) => OnTakeRandomShots(1)).AddTo(this);
            _shot5Button.OnClickAsObservable().Subscribe((_) => OnTakeRandomShots(5)).AddTo(this);
            _shot10Button.OnClickAsObservable().Subscribe((_) => OnTakeRandomShots(10)).AddTo(this);
            _moreShotsButton.OnClickAsObservable().Subscribe((_) => OnMoreShotsSelected()).AddTo(this);
            _inputFieldsButton.OnClickAsObservable().Subscribe((_) => OnInputFieldsSelected()).AddTo(this);
            _stopButton.OnClickAsObservable().Subscribe((_) => _actionHandler.StopShotSimulation()).AddTo(this);
            _goButton.OnClickAsObservable().Subscribe((_) => OnGoSelected()).AddTo(this);
            // A dropdown change goes straight to SetToTest, so picking a test already fires one
            // shot. TestGo repeats it with the current selection.
            _testDropdownField.OnValueChangeObservable().Subscribe(OnTestChanged).AddTo(this);
            _testGoButton.OnClickAsObservable().Subscribe((_) => OnTestGoSelected()).AddTo(this);
            _clearFieldsButton.OnClickAsObservable().Subscribe((_) => ClearAllFields()).AddTo(this);
            // Toggling randomize shows or hides the max inputs of every row.
            _randomizeShotsToggle.OnValueChangeObservable().Subscribe(OnRandomizeShotsChange).AddTo(this);
            _sdkButton.OnClickAsObservable().Subscribe((_) => OnSdkSelected()).AddTo(this);

#region Shot Type to String Formatting

            _shotFieldTypeToString.Add(ShotFieldType.BallSpeed, BallSpeed);
            _shotFieldTypeToString.Add(ShotFieldType.LaunchAngle, LaunchAngle);
            _shotFieldTypeToString.Add(ShotFieldType.LaunchDirection, Azimuth);
            _shotFieldTypeToString.Add(ShotFieldType.BackSpin, BackSpin);
            _shotFieldTypeToString.Add(ShotFieldType.SideSpin, SideSpin);
            _shotFieldTypeToString.Add(ShotFieldType.ClubSpeed, ClubSpeed);
            _shotFieldTypeToString.Add(ShotFieldType.VerticalPath, AngleOfAttack);
            _shotFieldTypeToString.Add(ShotFieldType.HorizontalPath, ClubPath);
            _shotFieldTypeToString.Add(ShotFieldType.FaceAngle, FaceAngle);
            _shotFieldTypeToString.Add(ShotFieldType.Lie, LieAngle);
            _shotFieldTypeToString.Add(ShotFieldType.Loft, DynamicLoft);
            _shotFieldTypeToString.Add(ShotFieldType.HorizontalImpact, HorizontalImpact);
            _shotFieldTypeToString.Add(ShotFieldType.VerticalImpact, VerticalImpact);
            
#endregion Shot Type to String Formatting
            
            // Restores the last chosen club. SetValueWithoutNotify stops this from reaching
            // OnClubChanged, because that subscription is only added on the next line.
            _defaultClub = PlayerPrefs.GetString("ShotSimDefaultClub", _defaultClub);
            
            _clubDropdownField.SetValueWithoutNotify(_defaultClub);
            _clubDropdownField.OnValueChangeObservable().Subscribe(OnClubChanged).AddTo(this);

            // Hide panels
            _shotControlsContainer.style.width = 0;
            // Both sub-panels start shifted fully above their anchors, the same state the toggle
            // handlers read as hidden.
            _shotCountSliderContainer.style.top = Length.Percent(_moreShotsTop);
            _inputControlsContainer.style.top = Length.Percent(_inputFieldsTop);

            _configurator = new RandomShotConfiguration();

            // One row per enum value, in enum order. Each starts at (0, 0) until SetFieldsToClub
            // fills it below.
            foreach (ShotFieldType shotFieldEnum in Enum.GetValues(typeof(ShotFieldType)).Cast<ShotFieldType>().ToList())
            {
                VisualElement rootElement = _prefab.CloneTree().Children().First();
                string fieldString = shotFieldEnum.ToString().FromPascalCaseToSpaces();
                
                ShotSimMinMaxController minMax = new ShotSimMinMaxController(shotFieldEnum, rootElement, fieldString, 0, 0);
                
                _inputFields.Add(shotFieldEnum, minMax);
                
                _inputFieldsContainer.Add(rootElement);
            }

            // The conversion ignores its handler argument and returns a delegate that calls
            // OnNewSession directly when the event fires. The subscription's only job is to attach
            // that delegate and, through AddTo, detach it on destroy.
            Observable.FromEvent<Action>(
                    handler => () => OnNewSession(), 
                    h => EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent -= h
                )
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);
            
            Observable.FromEvent<Action>(
                    handler => () => OnNewSession(), 
                    h => EventManager.Instance.GetEvent<OnNewSessionCloseEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<OnNewSessionCloseEvent>().simpleEvent -= h
                )
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);
            
            // Showing the main menu hides this popup through OnSessionClosed.
            Observable.FromEvent<Action>(
                    handler => () => OnSessionClosed(), 
                    h => EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= h
                )
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            // Fills every row with the saved club's ranges and turns randomize on, so the first
            // shot uses club-based random ranges.
            SetFieldsToClub(_defaultClub);
            InitializeTests();
            
            Container.SetDisplay(false);
            
            _leftMenuDataAggregator.OnVisibilityChangeObservable.Subscribe((bool isOpen) =>
            {
                // Moves the toolbar 330 pixels right while the left menu is open, and back to 0
                // when it closes.
                _toolbar.style.left = isOpen ? 330 : 0;
            });
            
            // Hides this for customers.
            _shotSimButton.SetDisplay(false);
            _sdkButton.SetDisplay(false);
        }

        public override void SetData(PrefabModelBase model)
        {
            base.SetData(model);
        }

        /// <summary>
        /// The only entry point into Initialize. Call it once, after the UI fields are bound.
        /// </summary>
        public void SetActionHandler(IShotSimActionHandler actionHandler)
        {
            _actionHandler = actionHandler;

            Initialize();
        }

        /// <summary>
        /// Turning randomize on reloads the club ranges, which replaces any manual or test values.
        /// Turning it off keeps the current values, and only their minimums will be sent.
        /// </summary>
        private void OnRandomizeShotsChange(ChangeEvent<bool> evt)
        {
            foreach (var minMax in _inputFields)
            {
                minMax.Value.SetMaxVisible(evt.newValue);
            }
            
            if (!evt.newValue)
                return;
            
            SetFieldsToClub(_clubDropdownField.value);
        }

        private void OnSessionClosed()
        {
            Container.SetDisplay(false);
        }

        private void OnNewSession()
        {
        }

        /// <summary>
        /// Saves the choice under the same PlayerPrefs key that Initialize reads, then reloads
        /// ranges, which also turns randomize on.
        /// </summary>
        private void OnClubChanged(ChangeEvent<string> evt)
        {
            _defaultClub = evt.newValue;
            
            PlayerPrefs.SetString("ShotSimDefaultClub", _defaultClub);

            SetFieldsToClub(_defaultClub);
        }


        /// <summary>
        /// Sets both min and max of every row to 0, including rows that a preset does not touch.
        /// </summary>
        private void ClearAllFields()
        {
            foreach (var minMax in _inputFields)
            {
                minMax.Value.SetValues(new Tuple<float, float>(0, 0));
            }
        }

        /// <summary>
        /// The shot count is the slider value, doubled when the x2 toggle is on. For example, a
        /// slider at 7 with x2 on gives 14 shots. SetFieldsToClub forces randomize on, so
        /// OnTakeRandomShots reloads the club ranges once more before shooting.
        /// </summary>
        private void OnGoSelected()
        {
            SetFieldsToClub(_clubDropdownField.value);
            OnTakeRandomShots(_shotSlider.value * (_times2Toggle.value ? 2 : 1));
        }

        /// <summary>
        /// An empty selection does nothing. Otherwise randomize is switched off so the fixed test
        /// values are sent as single values.
        /// </summary>
        private void OnTestGoSelected()
        {
            if (string.IsNullOrEmpty(_testDropdownField.value)) 
                return;

            _randomizeShotsToggle.value = false;

            SetToTest(_testDropdownField.value);
        }
        
        /// <summary>
        /// With randomize on, manual edits are overwritten by the club ranges before every batch.
        /// With it off, the rows are sent exactly as they stand.
        /// </summary>
        private void OnTakeRandomShots(int shotCount)
        {
            if (_randomizeShotsToggle.value)
                SetFieldsToClub(_clubDropdownField.value);
            
            OnTakeShots(shotCount);
        }

        private void OnSdkSelected()
        {
            _actionHandler.OnSdkSelected();
        }
        
        /// <summary>
        /// The whole batch shares one RandomizerShot built from the rows at the moment of the
        /// click.
        /// </summary>
        private void OnTakeShots(int shotCount)
        {
            _actionHandler.SimulateShots(shotCount,GenerateShotFromInput());
        }

        /// <summary>
        /// Closing the open panel also collapses both sub-panels, so they start hidden the next
        /// time it opens. The width then flips between 0 and 520.
        /// </summary>
        private void OnShotSimSelected()
        {
            if (_shotControlsContainer.style.width == _shotControlsWidth)
            {
                _shotCountSliderContainer.style.top = Length.Percent(_moreShotsTop);
                _inputControlsContainer.style.top = Length.Percent(_inputFieldsTop);
            }
            
            _shotControlsContainer.style.width = _shotControlsContainer.style.width == 0 ? _shotControlsWidth : 0;
        }
        
#region Tests
        /// <summary>
        /// Text that is not a TestReference name is ignored. A parsed value with no entry in
        /// _testsList throws. The order of steps matters. Clearing first zeroes the unlisted
        /// fields. Turning randomize off next makes OnRandomizeShotsChange skip the club reload and
        /// makes GenerateShotFromInput send single values. Only then are the minimums set and one
        /// shot fired. For example, Test5 sends ball speed 150, launch angle 7 and back spin 3725,
        /// with every other field 0.
        /// </summary>
        public void SetToTest(string testKey)
        {
            if (!Enum.TryParse(testKey, out TestReference testRef)) 
                return;

            List<Tuple<ShotFieldType, float>> test = _testsList[testRef];

            ClearAllFields();

            _randomizeShotsToggle.value = false;

            foreach (Tuple<ShotFieldType, float> item in test)
            {
                _inputFields[item.Item1].SetValues(new Tuple<float, float>(item.Item2, 0));
            }
            
            OnTakeShots(1);
        }

        private void OnTestChanged(ChangeEvent<string> evt)
        {
            SetToTest(evt.newValue);
        }

        /// <summary>
        /// Builds the nine fixed presets and registers them by TestReference. It must run only
        /// once, since Dictionary.Add throws on a repeated key.
        /// </summary>
        private void InitializeTests()
        {
            _test1.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 25));
            _test1.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 45));
            _test1.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, 4));
            _test1.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 2000));

            _test2.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 60));
            _test2.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 30));
            _test2.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, 4));
            _test2.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 2000));

            _test3.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 150));
            _test3.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 7));
            _test3.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, 4));
            _test3.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 2000));

            _test4.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 141f));
            _test4.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 11.9f));
            _test4.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, -0.1f));
            _test4.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 3809));
            _test4.Add(new Tuple<ShotFieldType, float>(ShotFieldType.SideSpin, 278));

            _test5.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 150));
            _test5.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 7));
            _test5.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 3725));

            _test6.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 25));
            _test6.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 45));
            _test6.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, 4));
            _test6.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 12000));

            _test7.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 5.36f));

            _test8.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 120));
            _test8.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 8));
            _test8.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, -30));
            _test8.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 2000));

            _test9.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BallSpeed, 120));
            _test9.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchAngle, 8));
            _test9.Add(new Tuple<ShotFieldType, float>(ShotFieldType.LaunchDirection, 30));
            _test9.Add(new Tuple<ShotFieldType, float>(ShotFieldType.BackSpin, 2000));

            _testsList.Add(TestReference.Test1, _test1);
            _testsList.Add(TestReference.Test2, _test2);
            _testsList.Add(TestReference.Test3, _test3);
            _testsList.Add(TestReference.Test4, _test4);
            _testsList.Add(TestReference.Test5, _test5);
            _testsList.Add(TestReference.Test6, _test6);
            _testsList.Add(TestReference.Test7, _test7);
            _testsList.Add(TestReference.Test8, _test8);
            _testsList.Add(TestReference.Test9, _test9);
        }

        /// <summary>
        /// Opening the shot count panel from its hidden -100% position also hides the input panel,
        /// so at most one of the two is shown. Any other position flips the panel between 0 and
        /// -100%.
        /// </summary>
        private void OnMoreShotsSelected()
        {
            if (_shotCountSliderContainer.style.top.value.value == _moreShotsTop)
                _inputControlsContainer.style.top = Length.Percent(_inputFieldsTop);
            
            _shotCountSliderContainer.style.top = _shotCountSliderContainer.style.top.value.value == 0 ? Length.Percent(_moreShotsTop) : Length.Percent(0);
        }
        
        /// <summary>
        /// Mirror of OnMoreShotsSelected. Opening the input panel hides the shot count panel first.
        /// </summary>
        private void OnInputFieldsSelected()
        {
            
            if (_inputControlsContainer.style.top.value.value == _inputFieldsTop)
                _shotCountSliderContainer.style.top = Length.Percent(_moreShotsTop);

            _inputControlsContainer.style.top = _inputControlsContainer.style.top.value.value == 0 ? Length.Percent(_inputFieldsTop) : Length.Percent(0);
        }

        /// <summary>
        /// Switches randomize on before filling, because the values written here are min/max ranges
        /// meant to be sent as ranges.
        /// </summary>
        private void SetFieldsToClub(string club)
        {
            _randomizeShotsToggle.value = true;
            
            foreach (var controller in _inputFields)
            {
                SetFieldToClubType(club, controller.Key);
            }
        }

        /// <summary>
        /// ClosingRate is always zeroed. Back spin and side spin come from total spin split by the
        /// upper axis-tilt value. For example, with total spin (2000, 3000) and a tilt of 10°, back
        /// spin is 2000·cos10°≈1970 to 3000·cos10°≈2954, and side spin is ±3000·sin10°≈±521. Side
        /// spin is symmetric around zero and uses only the maximum total spin. Every other field
        /// reads its (min, max) pair through _shotFieldTypeToString.
        /// </summary>
        private void SetFieldToClubType(string club, ShotFieldType shotFieldType)
        {
            ShotSimMinMaxController controller = _inputFields[shotFieldType];
            
            if (shotFieldType == ShotFieldType.ClosingRate)
            {
                controller.SetValues(new Tuple<float, float>(0, 0));
                return;
            }
            
            if (shotFieldType == ShotFieldType.BackSpin || shotFieldType == ShotFieldType.SideSpin)
            {
                (float, float) totalSpin = _configurator.GetConfigurationParameter(club, TotalSpin);
                (float, float) axisTilt = _configurator.GetConfigurationParameter(club, AxisTilt);
                
                float minTotalSpin = totalSpin.Item1;
                float maxTotalSpin = totalSpin.Item2;
                float axisTiltAmount = axisTilt.Item2;

                float minTotalSpinValue = minTotalSpin * Mathf.Cos(Mathf.Deg2Rad * axisTiltAmount);
                float maxTotalSpinValue = maxTotalSpin * Mathf.Cos(Mathf.Deg2Rad * axisTiltAmount);
                
                if (shotFieldType == ShotFieldType.BackSpin)
                {
                    controller.SetValues(new Tuple<float, float>(minTotalSpinValue, maxTotalSpinValue));
                    return;
                }

                float maxSideSpinValue = maxTotalSpin * Mathf.Sin(Mathf.Deg2Rad * axisTiltAmount);
                float minSideSpinValue = -maxSideSpinValue;
                    
                controller.SetValues(new Tuple<float, float>(minSideSpinValue, maxSideSpinValue));
                return;
            }

            string stringKey = _shotFieldTypeToString[shotFieldType];
            
            var spinValues = _configurator.GetConfigurationParameter(club, stringKey);
            
            controller.SetValues(new Tuple<float, float>(spinValues.Item1, spinValues.Item2));
        }
        
        /// <summary>
        /// With randomize on, the min and max versions of each data block go to the six-argument
        /// constructor. With it off, only the min versions go to the three-argument one.
        /// </summary>
        public RandomizerShot GenerateShotFromInput()
        {
            RandomizerShot randomShot;

            if (_isRandomRange)
            {
                randomShot = new RandomizerShot(
                    GenerateBallLaunch(true),
                    GenerateBallLaunch(false),
                    GenerateSpinData(true),
                    GenerateSpinData(false),
                    GenerateClubData(true),
                    GenerateClubData(false));
            }
            else
            {
                randomShot = new RandomizerShot(
                    GenerateBallLaunch(),
                    GenerateSpinData(),
                    GenerateClubData());
            }

            return randomShot;
        }

        /// <summary>
        /// The min flag picks Item1 (minimum) or Item2 (maximum) from each row. Besides launch
        /// speed and angles, this block also carries the back spin and side spin values.
        /// </summary>
        private BallLaunch GenerateBallLaunch(bool min = true)
        {
            BallLaunch spinResult = new BallLaunch();

            if (min)
            {
                spinResult.BallSpeedMPH = _inputFields[ShotFieldType.BallSpeed].GetValues().Item1;
                spinResult.LaunchAngleDeg = _inputFields[ShotFieldType.LaunchAngle].GetValues().Item1;
                spinResult.AzimuthDeg = _inputFields[ShotFieldType.LaunchDirection].GetValues().Item1;
                spinResult.BackSpinRPM = _inputFields[ShotFieldType.BackSpin].GetValues().Item1;
                spinResult.SideSpinRPM = _inputFields[ShotFieldType.SideSpin].GetValues().Item1;
            }
            else
            {
                spinResult.BallSpeedMPH = _inputFields[ShotFieldType.BallSpeed].GetValues().Item2;
                spinResult.LaunchAngleDeg = _inputFields[ShotFieldType.LaunchAngle].GetValues().Item2;
                spinResult.AzimuthDeg = _inputFields[ShotFieldType.LaunchDirection].GetValues().Item2;
                spinResult.BackSpinRPM = _inputFields[ShotFieldType.BackSpin].GetValues().Item2;
                spinResult.SideSpinRPM = _inputFields[ShotFieldType.SideSpin].GetValues().Item2;
            }
            
            return spinResult;
        }
        
        /// <summary>
        /// Reads the same spin rows as GenerateBallLaunch, using the same Item1/Item2 choice.
        /// </summary>
        private SpinData GenerateSpinData(bool min = true)
        {
            SpinData spinResult = new SpinData();

            if (min)
            {
                spinResult.BackSpinRPM = _inputFields[ShotFieldType.BackSpin].GetValues().Item1;
                spinResult.SideSpinRPM = _inputFields[ShotFieldType.SideSpin].GetValues().Item1;
            }
            else
            {
                spinResult.BackSpinRPM = _inputFields[ShotFieldType.BackSpin].GetValues().Item2;
                spinResult.SideSpinRPM = _inputFields[ShotFieldType.SideSpin].GetValues().Item2;
            }
            
            return spinResult;
        }

        /// <summary>
        /// Includes ClosingRate, which SetFieldToClubType zeroes but which can still be edited by
        /// hand or left unchanged by a test preset.
        /// </summary>
        private ClubData GenerateClubData(bool min = true)
        {
            ClubData clubResult = new ClubData();

            if (min)
            {
                clubResult.ClubSpeedMPH = _inputFields[ShotFieldType.ClubSpeed].GetValues().Item1;
                clubResult.VerticalPathDeg = _inputFields[ShotFieldType.VerticalPath].GetValues().Item1;
                clubResult.HorizontalPathDeg = _inputFields[ShotFieldType.HorizontalPath].GetValues().Item1;
                clubResult.FaceAngleDeg = _inputFields[ShotFieldType.FaceAngle].GetValues().Item1;
                clubResult.LieDeg = _inputFields[ShotFieldType.Lie].GetValues().Item1;
                clubResult.LoftDeg = _inputFields[ShotFieldType.Loft].GetValues().Item1;
                clubResult.HorizontalImpact_mm = _inputFields[ShotFieldType.HorizontalImpact].GetValues().Item1;
                clubResult.VerticalImpact_mm = _inputFields[ShotFieldType.VerticalImpact].GetValues().Item1;
                clubResult.ClosingRateDegSec = _inputFields[ShotFieldType.ClosingRate].GetValues().Item1;
            }
            else
            {
                clubResult.ClubSpeedMPH = _inputFields[ShotFieldType.ClubSpeed].GetValues().Item2;
                clubResult.VerticalPathDeg = _inputFields[ShotFieldType.VerticalPath].GetValues().Item2;
                clubResult.HorizontalPathDeg = _inputFields[ShotFieldType.HorizontalPath].GetValues().Item2;
                clubResult.FaceAngleDeg = _inputFields[ShotFieldType.FaceAngle].GetValues().Item2;
                clubResult.LieDeg = _inputFields[ShotFieldType.Lie].GetValues().Item2;
                clubResult.LoftDeg = _inputFields[ShotFieldType.Loft].GetValues().Item2;
                clubResult.HorizontalImpact_mm = _inputFields[ShotFieldType.HorizontalImpact].GetValues().Item2;
                clubResult.VerticalImpact_mm = _inputFields[ShotFieldType.VerticalImpact].GetValues().Item2;
                clubResult.ClosingRateDegSec = _inputFields[ShotFieldType.ClosingRate].GetValues().Item2;
            }            
            
            return clubResult;
        }

#endregion
        
    }
}
