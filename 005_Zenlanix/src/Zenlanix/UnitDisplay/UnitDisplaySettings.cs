/*
 * Keeps the current unit choices for displayed shot parameters and turns them into unit
 * abbreviations. Two tables drive it: ParameterToType maps each parameter to a measurement kind,
 * and ParameterSelection holds the chosen unit as an int that is cast back to the matching unit
 * enum when a label is built. Changing distance or speed units through the setters rewrites the
 * affected ParameterSelection entries through SwitchUnitSystem before the change event fires, so
 * listeners already see the new units. Face angle, polarity and spin settings are plain values
 * with change events, and polarity is also published through a UniRx observable.
 */
using Zenlanix.Tools;
using System;
using System.Collections.Generic;
using UniRx;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tools.Components.LeftMenu;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// Holds an enum for each type of units.
    /// </summary>
    public class UnitDisplaySettings
    {
        /// <summary>
        /// Handler signatures for the change events below; each one receives the newly selected
        /// value.
        /// </summary>
        public delegate void UnitChange(UnitSystem system);
        public delegate void FaceAngleChange(FaceAngleDisplay faceAngle);
        public delegate void PolarityChange(Polarity pole);
        public delegate void SpinDisplayChange(SpinDisplay spin);
        public delegate void ParameterUnitChange(ShotParameter param);

        #region measurements
        /// <summary>
        /// Distance and speed are tracked separately, so metres can be shown next to mph. Both hold
        /// the enum's default value until the constructor's setters run.
        /// </summary>
        public UnitSystem SelectedDistanceUnits { get; private set; }
        public UnitSystem SelectedSpeedUnits { get; private set; }
        #endregion

        #region Events
        /// <summary>
        /// Raised by both SetDistanceUnits and SetSpeedUnits, and it carries only the new
        /// UnitSystem, so a handler cannot tell from the argument which of the two changed.
        /// </summary>
        public event UnitChange NotifyUnitSystemChange;
        public event FaceAngleChange NotifyFaceAngleChange;
        public event PolarityChange NotifyPolarityChange;
        /// <summary>
        /// Wraps _onPolarityChangeSubject with AsObservable, so subscribers receive polarity values
        /// but cannot push values into the subject.
        /// </summary>
        public IObservable<Polarity> OnPolarityChangeObservable => _onPolarityChangeSubject.AsObservable();
        public event SpinDisplayChange NotifySpinDisplayChange;
        public event ParameterUnitChange NotifyParameterUnitChange;
        #endregion

        #region Abbreviations
        /// <summary>
        /// Labels returned by GetSpeedUnitsString; the distance, rate and area labels further down
        /// are inline literals.
        /// </summary>
        private const string MPHUnitAbbreviation = "mph";
        private const string KPHUnitAbbreviation = "kph";
        private const string MSUnitAbbreviation = "m/s";
        #endregion

        /// <summary>
        /// Both are stored from the constructor; _leftMenuDataAggregator supplies the starting
        /// handedness used by IsPlayerRightHanded.
        /// </summary>
        private readonly IGenericSessionDataSource _sessionDataSource;
        private readonly LeftMenuDataAggregator _leftMenuDataAggregator;

        // Player Hand being used
        public bool IsPlayerRightHanded()
        {
            // The as-cast gives null for any other model type, and model is read below without a
            // check, so the save library must return a SettingsDataModel for this guid.
            SettingsDataModel model = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            // Starts from the handedness chosen in the left menu; this is the result whenever the
            // player-handedness setting is on.
            bool rightHanded = _leftMenuDataAggregator.GetHandedness == PRIBEVIO.StatusData.ShotDirection.RightHanded;

            // When that setting is off, the connected device's own handedness replaces the menu
            // value. This happens only if the connected device object is a PRIBEVIO.Device;
            // otherwise the menu value stands.
            if (!model.UsePlayerHandedness)
            {
                PRIBEVIO.Device device = ServiceLocator.Instance.DeviceConnectionHandler.GetConnectedDevice().DeviceObject as PRIBEVIO.Device;
                if (device != null)
                {
                    rightHanded = device.IsRightHanded();
                }
            }

            return rightHanded;
        }

        #region Dictionaries
        /// <summary>
        /// Built once in InitializeParameterDictionaries. GetParameterType and
        /// GetSelectedParamUnitString index ParameterToType directly, so every parameter passed to
        /// them must be a key here.
        /// </summary>
        public Dictionary<ShotParameter, ParameterType> ParameterToType { get; private set; }
        /// <summary>
        /// Each value is a unit enum member stored as int, and the parameter's ParameterType
        /// decides which enum it is cast back to. For example, Carry maps to Distance, so its int
        /// is read as DistanceUnits.
        /// </summary>
        public Dictionary<ShotParameter, int> ParameterSelection { get; private set; }
        #endregion

        /// <summary>
        /// Backs OnPolarityChangeObservable; SetPolarity pushes each new polarity here before
        /// raising NotifyPolarityChange.
        /// </summary>
        private Subject<Polarity> _onPolarityChangeSubject = new Subject<Polarity>();

        #region Face Angle
        /// <summary>
        /// Changed only through SetFaceAngleDisplay, which raises NotifyFaceAngleChange on a real
        /// change.
        /// </summary>
        public FaceAngleDisplay SelectedFaceAngleDisplay { get; private set; }
        #endregion

        #region Shot Polarity
        /// <summary>
        /// Starts at the enum default and is set from startingPolarity in the constructor, unless
        /// the two are equal.
        /// </summary>
        public Polarity SelectedPolarity { get; private set; }
        #endregion

        #region SpinDisplay
        /// <summary>
        /// Changed only through SetSpinDisplay; no unit table depends on it.
        /// </summary>
        public SpinDisplay SelectedSpinDisplay { get; private set; }
        #endregion

        public UnitDisplaySettings(UnitSystem startingUnits, Polarity startingPolarity, SpinDisplay startingSpin, IGenericSessionDataSource sessionDataSource, LeftMenuDataAggregator leftMenuDataAggregator)
        {
            _sessionDataSource = sessionDataSource;
            _leftMenuDataAggregator = leftMenuDataAggregator;

            // This must run before the setters below, because SetDistanceUnits and SetSpeedUnits
            // write into ParameterSelection and need it to exist.
            InitializeParameterDictionaries();

            // The subscribe function runs the setters when Subscribe is called, and
            // ObserveOnMainThread moves only the completion notification onto Unity's main thread.
            // Each setter does nothing when the starting value equals the property's current enum
            // default, so such a start keeps the initial ParameterSelection table and fires no
            // event.
            Observable.Create<Unit>(observer =>
            {
                SetDistanceUnits(startingUnits);
                SetSpeedUnits(startingUnits);
                SetPolarity(startingPolarity);
                SetSpinDisplay(startingSpin);
                // Completing right away makes this a one-shot sequence; Disposable.Empty is
                // returned because there is nothing to release.
                observer.OnCompleted();

                return Disposable.Empty;
            }).ObserveOnMainThread()
            .Subscribe();
        }

        /// <summary>
        /// Fills both tables with their starting state. ParameterToType is not changed after this,
        /// while ParameterSelection is rewritten by the unit-system switches.
        /// </summary>
        private void InitializeParameterDictionaries()
        {
            ParameterToType = new Dictionary<ShotParameter, ParameterType>();
            ParameterToType.Add(ShotParameter.BallSpeed, ParameterType.Speed);
            ParameterToType.Add(ShotParameter.Carry, ParameterType.Distance);
            // Angle and Time parameters need no ParameterSelection entry, because
            // GetSelectedParamUnitString returns a fixed label for those kinds.
            ParameterToType.Add(ShotParameter.LaunchAngle, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.Azimuth, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.SideSpin, ParameterType.Rate);
            ParameterToType.Add(ShotParameter.BackSpin, ParameterType.Rate);
            ParameterToType.Add(ShotParameter.TotalSpin, ParameterType.Rate);
            ParameterToType.Add(ShotParameter.Peak, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.Offline, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.TotalOffline, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.TotalDistance, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.Curve, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.ClubSpeed, ParameterType.Speed);
            ParameterToType.Add(ShotParameter.ClubSpeedImpactPoint, ParameterType.Speed);
            // Efficiency and GreensInReg map to None, for which GetSelectedParamUnitString adds no
            // abbreviation.
            ParameterToType.Add(ShotParameter.Efficiency, ParameterType.None);
            ParameterToType.Add(ShotParameter.GreensInReg, ParameterType.None);
            ParameterToType.Add(ShotParameter.AttackAngle, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.ClubPath, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.FaceToPath, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.ClubLie, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.ClubLoft, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.ClosingRate, ParameterType.Rate);
            ParameterToType.Add(ShotParameter.ImpactLat, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.ImpactVert, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.SpinAxis, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.FaceToTarget, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.DescentAngle, ParameterType.Angle);
            ParameterToType.Add(ShotParameter.DispersionArea, ParameterType.Area);
            ParameterToType.Add(ShotParameter.DispersionLength, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.DispersionWidth, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.Accuracy, ParameterType.Area);
            ParameterToType.Add(ShotParameter.ARange, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.ASpray, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.ImpactConsistency, ParameterType.Area);
            ParameterToType.Add(ShotParameter.DistanceToTarget, ParameterType.Distance);
            ParameterToType.Add(ShotParameter.HangTime, ParameterType.Time);
            ParameterToType.Add(ShotParameter.HitTargetDistance, ParameterType.Distance);

            // An entry of 0 means whichever member has underlying value 0 in that parameter's unit
            // enum. TotalOffline and HitTargetDistance are not added here, but the indexer writes
            // in the switch methods add them on the first distance change.
            ParameterSelection = new Dictionary<ShotParameter, int>();
            ParameterSelection.Add(ShotParameter.BallSpeed, 0);
            ParameterSelection.Add(ShotParameter.Carry, 0);
            ParameterSelection.Add(ShotParameter.SideSpin, (int)RateUnits.RPM);
            ParameterSelection.Add(ShotParameter.BackSpin, (int)RateUnits.RPM);
            ParameterSelection.Add(ShotParameter.TotalSpin, (int)RateUnits.RPM);
            ParameterSelection.Add(ShotParameter.Peak, (int)RateUnits.RPM);
            ParameterSelection.Add(ShotParameter.Offline, 0);
            ParameterSelection.Add(ShotParameter.TotalDistance, 0);
            ParameterSelection.Add(ShotParameter.Curve, 0);
            ParameterSelection.Add(ShotParameter.ClubSpeed, 0);
            ParameterSelection.Add(ShotParameter.ClubSpeedImpactPoint, 0);
            ParameterSelection.Add(ShotParameter.ClosingRate, 0);
            // Impact location starts in inches; every distance switch below moves it to
            // millimetres.
            ParameterSelection.Add(ShotParameter.ImpactLat, (int)DistanceUnits.IN);
            ParameterSelection.Add(ShotParameter.ImpactVert, (int)DistanceUnits.IN);
            ParameterSelection.Add(ShotParameter.DispersionArea, 0);
            ParameterSelection.Add(ShotParameter.Accuracy, 0);
            ParameterSelection.Add(ShotParameter.DispersionLength, 0);
            ParameterSelection.Add(ShotParameter.DispersionWidth, 0);
            ParameterSelection.Add(ShotParameter.ARange, 0);
            ParameterSelection.Add(ShotParameter.ASpray, 0);
            // ImpactConsistency stays in square millimetres in all three unit systems below as
            // well.
            ParameterSelection.Add(ShotParameter.ImpactConsistency, (int)AreaUnits.SqMM);
            ParameterSelection.Add(ShotParameter.DistanceToTarget, 0);
            ParameterSelection.Add(ShotParameter.HangTime, 0);
        }

        /// <summary>
        /// Indexes the dictionary directly, so a parameter missing from ParameterToType throws
        /// KeyNotFoundException instead of returning a default.
        /// </summary>
        public ParameterType GetParameterType(ShotParameter param)
        {
            return ParameterToType[param];
        }

        /// <summary>
        /// Returns the raw stored enum value, or -1 for a parameter with no selection entry, such
        /// as Efficiency or LaunchAngle.
        /// </summary>
        public int GetSelectedParameterUnits(ShotParameter param)
        {
            if (ParameterSelection.ContainsKey(param))
            {
                return ParameterSelection[param];
            }
            return -1;
        }

        /// <summary>
        /// returns the measurement abbreviation for the current units.
        /// </summary>
        /// <param name="param"></param>
        /// <returns>Units of Measurement</returns>
        public string GetSelectedParamUnitString(ShotParameter param)
        {
            string units = "";
            // A parameter with no selection entry keeps setting 0, so it is labelled with the unit
            // whose value is 0 in its enum.
            var setting = 0;

            if (ParameterSelection.ContainsKey(param))
            {
                setting = ParameterSelection[param];
            }

            // This throws for a parameter missing from ParameterToType. For example, ImpactLat
            // maps to Distance, so the initial (int)DistanceUnits.IN is cast back and labelled
            // "in"; after any distance switch it reads "mm".
            ParameterType type = ParameterToType[param];
            switch (type)
            {
                case ParameterType.Speed:
                    SpeedUnits speedUnits = (SpeedUnits)setting;
                    units = GetSpeedUnitsString(speedUnits);
                    break;
                case ParameterType.Distance:
                    DistanceUnits distanceUnits = (DistanceUnits)setting;
                    units = GetDistanceUnitsString(distanceUnits);
                    break;
                case ParameterType.Rate:
                    RateUnits rateUnits = (RateUnits)setting;
                    units = GetRateUnitsString(rateUnits);
                    break;
                case ParameterType.Area:
                    AreaUnits areaUnits = (AreaUnits)setting;
                    units = GetAreaUnitsString(areaUnits);
                    break;
                // Angle and Time labels ignore the stored selection value entirely.
                case ParameterType.Angle:
                    units = "deg";
                    break;
                case ParameterType.Time:
                    units = "Seconds";
                    break;
                case ParameterType.None:
                    break;
                // Reached only for a ParameterType member not listed above.
                default:
                    units = "(undefined)";
                    break;
            }

            return units;
        }

        /// <summary>
        /// Sets distance units for imperial or metric
        /// </summary>
        /// <param name="unit"></param>
        public void SetDistanceUnits(UnitSystem unit)
        {
            // The guard turns repeated calls with the same system into no-ops: no table rewrite
            // and no event.
            if (SelectedDistanceUnits != unit)
            {
                SelectedDistanceUnits = unit;
                // ParameterSelection is rewritten before the event fires, so a handler that calls
                // GetSelectedParamUnitString already sees the new units.
                SwitchUnitSystem(unit, ParameterType.Distance);
                NotifyUnitSystemChange?.Invoke(SelectedDistanceUnits);
            }
        }

        /// <summary>
        /// sets speed units for imperial or metric
        /// </summary>
        /// <param name="unit"></param>
        public void SetSpeedUnits(UnitSystem unit)
        {
            // Same guard and order as SetDistanceUnits, but only the speed entries are rewritten.
            if (SelectedSpeedUnits != unit)
            {
                SelectedSpeedUnits = unit;
                SwitchUnitSystem(unit, ParameterType.Speed);
                NotifyUnitSystemChange?.Invoke(SelectedSpeedUnits);
            }
        }

        /// <summary>
        /// toggles between left and right
        /// </summary>
        /// <param name="faceAngle"></param>
        public void SetFaceAngleDisplay(FaceAngleDisplay faceAngle)
        {
            // Only stores the value and notifies; no ParameterSelection entry depends on face
            // angle.
            if (SelectedFaceAngleDisplay != faceAngle)
            {
                SelectedFaceAngleDisplay = faceAngle;
                NotifyFaceAngleChange?.Invoke(faceAngle);
            }
        }

        /// <summary>
        /// toggles between negative and positive
        /// </summary>
        /// <param name="pole"></param>
        public void SetPolarity(Polarity pole)
        {
            if (SelectedPolarity != pole)
            {
                // The observable subscribers are notified before the event handlers, and both are
                // skipped when the polarity is unchanged.
                SelectedPolarity = pole;
                _onPolarityChangeSubject.OnNext(pole);
                NotifyPolarityChange?.Invoke(pole);
            }
        }

        /// <summary>
        /// sets spin rate to be preflight(RPM) or postFlight(Axis+Rate)
        /// </summary>
        /// <param name="spin"></param>
        public void SetSpinDisplay(SpinDisplay spin)
        {
            if (SelectedSpinDisplay != spin)
            {
                // Only stores the value and notifies; unit labels do not depend on spin display.
                SelectedSpinDisplay = spin;
                NotifySpinDisplayChange?.Invoke(spin);
            }
        }

        #region Switching Types
        /// <summary>
        /// Any ParameterType other than Speed takes the else branch of the Set methods, which
        /// rewrites every non-speed entry in one pass, including spin, closing rate and area units.
        /// </summary>
        private void SwitchUnitSystem(UnitSystem system, ParameterType type)
        {
            switch (system)
            {
                case UnitSystem.Imperial:
                    SetImperial(type);
                    break;
                case UnitSystem.Metric:
                    SetMetric(type);
                    break;
                case UnitSystem.MetricAsia:
                    SetMetricAsia(type);
                    break;
                // An unlisted system only logs, leaving ParameterSelection as it was; the calling
                // setter has already stored the value and still raises its event.
                default:
                    Logger.Log("!--switching to unimplemented unit system--!");
                    break;
            }
        }

        /// <summary>
        /// The Speed branch touches only the three speed parameters; the other branch covers the
        /// remaining selectable entries.
        /// </summary>
        private void SetImperial(ParameterType type)
        {
            if (type == ParameterType.Speed)
            {
                Logger.Log("!--switching SPEED UNITS to Imperial--!");
                ParameterSelection[ShotParameter.BallSpeed] = (int)SpeedUnits.MPH;
                ParameterSelection[ShotParameter.ClubSpeed] = (int)SpeedUnits.MPH;
                ParameterSelection[ShotParameter.ClubSpeedImpactPoint] = (int)SpeedUnits.MPH;
            }
            else
            {
                Logger.Log("!--switching DISTANCE UNITS to Imperial--!");
                ParameterSelection[ShotParameter.Carry] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.SideSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.BackSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.TotalSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.Peak] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.Offline] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.TotalOffline] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.TotalDistance] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.Curve] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.ClosingRate] = (int)SpeedUnits.MPH;
                // Impact location uses millimetres in all three systems, replacing the initial
                // inches.
                ParameterSelection[ShotParameter.ImpactLat] = (int)DistanceUnits.MM;
                ParameterSelection[ShotParameter.ImpactVert] = (int)DistanceUnits.MM;
                ParameterSelection[ShotParameter.DispersionArea] = (int)AreaUnits.SqYds;
                ParameterSelection[ShotParameter.DispersionLength] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.DispersionWidth] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.Accuracy] = (int)AreaUnits.SqYds;
                ParameterSelection[ShotParameter.ARange] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.ASpray] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.ImpactConsistency] = (int)AreaUnits.SqMM;
                ParameterSelection[ShotParameter.DistanceToTarget] = (int)DistanceUnits.YDS;
                ParameterSelection[ShotParameter.HitTargetDistance] = (int)DistanceUnits.YDS;
            }
        }

        /// <summary>
        /// Writes the same keys as SetImperial, with kph for speeds and metres for distance-style
        /// entries.
        /// </summary>
        private void SetMetric(ParameterType type)
        {
            if (type == ParameterType.Speed)
            {
                Logger.Log("!--switching SPEED UNITS to Metric--!");
                ParameterSelection[ShotParameter.BallSpeed] = (int)SpeedUnits.KPH;
                ParameterSelection[ShotParameter.ClubSpeed] = (int)SpeedUnits.KPH;
                ParameterSelection[ShotParameter.ClubSpeedImpactPoint] = (int)SpeedUnits.KPH;
            }
            else
            {
                Logger.Log("!--switching DISTANCE UNITS to Metric--!");
                ParameterSelection[ShotParameter.Carry] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.SideSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.BackSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.TotalSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.Peak] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.Offline] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.TotalOffline] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.TotalDistance] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.Curve] = (int)DistanceUnits.M;
                // ClosingRate becomes degrees per second here and in SetMetricAsia.
                ParameterSelection[ShotParameter.ClosingRate] = (int)RateUnits.DPS;
                ParameterSelection[ShotParameter.ImpactLat] = (int)DistanceUnits.MM;
                ParameterSelection[ShotParameter.ImpactVert] = (int)DistanceUnits.MM;
                // Area parameters switch to square metres, except ImpactConsistency.
                ParameterSelection[ShotParameter.DispersionArea] = (int)AreaUnits.SqM;
                ParameterSelection[ShotParameter.DispersionLength] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.DispersionWidth] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.Accuracy] = (int)AreaUnits.SqM;
                ParameterSelection[ShotParameter.ARange] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.ASpray] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.ImpactConsistency] = (int)AreaUnits.SqMM;
                ParameterSelection[ShotParameter.DistanceToTarget] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.HitTargetDistance] = (int)DistanceUnits.M;
            }
        }

        /// <summary>
        /// Distance entries match SetMetric value for value; only the speed branch differs.
        /// </summary>
        private void SetMetricAsia(ParameterType type)
        {
            if (type == ParameterType.Speed)
            {
                Logger.Log("!--switching SPEED UNITS to MetricAsia--!");
                // Speeds use metres per second here, which GetSpeedUnitsString labels "m/s".
                ParameterSelection[ShotParameter.BallSpeed] = (int)SpeedUnits.MS;
                ParameterSelection[ShotParameter.ClubSpeed] = (int)SpeedUnits.MS;
                ParameterSelection[ShotParameter.ClubSpeedImpactPoint] = (int)SpeedUnits.MS;
            }
            else
            {
                Logger.Log("!--switching DISTANCE UNITS to MetricAsia--!");
                ParameterSelection[ShotParameter.Carry] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.SideSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.BackSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.TotalSpin] = (int)RateUnits.RPM;
                ParameterSelection[ShotParameter.Peak] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.Offline] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.TotalOffline] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.TotalDistance] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.Curve] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.ClosingRate] = (int)RateUnits.DPS;
                ParameterSelection[ShotParameter.ImpactLat] = (int)DistanceUnits.MM;
                ParameterSelection[ShotParameter.ImpactVert] = (int)DistanceUnits.MM;
                ParameterSelection[ShotParameter.DispersionArea] = (int)AreaUnits.SqM;
                ParameterSelection[ShotParameter.DispersionLength] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.DispersionWidth] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.Accuracy] = (int)AreaUnits.SqM;
                ParameterSelection[ShotParameter.ARange] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.ASpray] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.ImpactConsistency] = (int)AreaUnits.SqMM;
                ParameterSelection[ShotParameter.DistanceToTarget] = (int)DistanceUnits.M;
                ParameterSelection[ShotParameter.HitTargetDistance] = (int)DistanceUnits.M;
            }
        }
        #endregion

        #region Abbreviations
        /// <summary>
        /// checks if up-to-date distance unit is metric
        /// </summary>
        /// <returns>if up-to-date distance unit is metric</returns>
        public bool IsDistanceMetric() { return SelectedDistanceUnits == UnitSystem.Metric || SelectedDistanceUnits == UnitSystem.MetricAsia; }

        /// <summary>
        /// checks if up-to-date speed unit is metric
        /// </summary>
        /// <returns>if up-to-date speed unit is metric</returns>
        public bool IsSpeedMetric() { return SelectedSpeedUnits == UnitSystem.Metric; }

        /// <summary>
        /// returns a string for the current UnitSystem
        /// </summary>
        /// <param name="system"></param>
        /// <returns>UnitSystem as a string</returns>
        public string GetUnitSystemString(UnitSystem system)
        {
            // Any system not matched below returns this initial "imperial".
            string s = "imperial";
            switch (system)
            {
                case UnitSystem.Imperial:
                    s = "imperial";
                    break;
                case UnitSystem.Metric:
                    s = "metric";
                    break;
            }
            return s;
        }

        /// <summary>
        /// returns the measurement abbreviation for the SpeedUnits enum.
        /// </summary>
        /// <param name="selectedUnits"></param>
        /// <returns>units of measurement</returns>
        public string GetSpeedUnitsString(SpeedUnits selectedUnits)
        {
            // The initial mph is the result for any SpeedUnits value not matched below.
            var units = MPHUnitAbbreviation;
            switch (selectedUnits)
            {
                case SpeedUnits.MPH:
                    units = MPHUnitAbbreviation; //Miles Per Hour
                    break;
                case SpeedUnits.KPH:
                    units = KPHUnitAbbreviation; //Kilometers Per Hour
                    break;
                case SpeedUnits.MS:
                    units = MSUnitAbbreviation; //Meters Per Second
                    break;
            }
            return units;
        }

        /// <summary>
        /// returns the measurement abbreviation for the DistanceUnits enum.
        /// </summary>
        /// <param name="selectedUnits"></param>
        /// <returns>Units of measurements</returns>
        public string GetDistanceUnitsString(DistanceUnits selectedUnits)
        {
            // "yds" is returned for any DistanceUnits value without a case below.
            string units = "yds";
            switch (selectedUnits)
            {
                case DistanceUnits.YDS:
                    units = "yds"; //Yards
                    break;
                case DistanceUnits.M:
                    units = "m"; //Meters
                    break;
                case DistanceUnits.FT:
                    units = "ft"; //Feet
                    break;
                case DistanceUnits.IN:
                    units = "in"; //Inches
                    break;
                case DistanceUnits.MM:
                    units = "mm"; //Millimeters
                    break;
            }
            return units;
        }

        /// <summary>
        /// returns the measurement abbreviation for the RateUnits enum.
        /// </summary>
        /// <param name="selectedUnits"></param>
        /// <returns>Units of measurement</returns>
        public string GetRateUnitsString(RateUnits selectedUnits)
        {
            // "dps" is returned for any RateUnits value without a case below.
            string units = "dps";
            switch (selectedUnits)
            {
                case RateUnits.DPS:
                    units = "dps"; //Degrees Per Second
                    break;
                case RateUnits.DPD:
                    units = "dpd"; //Degrees Per Distance
                    break;
                case RateUnits.RPM:
                    units = "rpm"; //Revolutions Per Minute
                    break;
            }
            return units;
        }

        /// <summary>
        /// returns the measurement abbreviation for the AreaUnits enum.
        /// </summary>
        /// <param name="selectedUnits"></param>
        /// <returns>Units of measurements</returns>
        public string GetAreaUnitsString(AreaUnits selectedUnits)
        {
            // Unmatched values return this initial string, while matched ones use spaced labels
            // such as "sq ft".
            string units = "sqft";
            switch (selectedUnits)
            {
                case AreaUnits.SqFt:
                    units = "sq ft"; //Square Feet
                    break;
                case AreaUnits.SqM:
                    units = "sq m"; //Square Meters
                    break;
                case AreaUnits.SqYds:
                    units = "sq yds"; //Square Yards
                    break;
                case AreaUnits.SqMM:
                    units = "sq mm"; //Square Millimeters
                    break;
            }
            return units;
        }
        #endregion
    }
}
