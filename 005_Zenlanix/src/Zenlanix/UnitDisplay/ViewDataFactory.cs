/*
 * Turns golf shot records into display values through one parameter template per ShotParameter,
 * for a single shot, a list of shots, a group, a club family or a whole session. The constructor
 * stores its collaborators, builds a ViewDataCalculator and a FlightEllipseCalculator, subscribes
 * to unit-system changes, and only then fills the template and category dictionaries that every
 * lookup method reads. Multi-shot requests wrap the stored template in an average or
 * standard-deviation template for each call. Unit changes rewrite each template's unit text.
 * GetAverageShot builds a synthetic shot by copying metadata from the first shot and averaging its
 * numeric data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class ViewDataFactory
    {
        /// <summary>
        /// Queried in RespondToUnitChange for the unit label of each parameter after the user
        /// switches unit systems.
        /// </summary>
        UnitDisplaySettings _unitSettings;
        LanguageDataModel _languageModel;
        /// <summary>
        /// Passed to the calculator and to the hit-target template, and returned as-is by
        /// GetFacade.
        /// </summary>
        DataSystem.DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// Given to the ball, flight and some group templates when they are built, so it has to be
        /// assigned before InitializeDictionaries runs.
        /// </summary>
        Repositories.INormalizationSessionDataSource _normalizationSessionDataSource;
        /// <summary>
        /// Used only by CheckIfSet, whose result is the second item of this calculator's tuple.
        /// </summary>
        ViewDataCalculator _calculator;

        /// <summary>
        /// The one lookup table for every parameter-level query, filled once in
        /// InitializeDictionaries. Parameters without an entry fall back to null, "Null"/"-",
        /// false, None or Starter, depending on the method.
        /// </summary>
        Dictionary<ShotParameter, ParameterTemplate> _parameterTemplates;
        /// <summary>
        /// Built after the templates by matching category names, so each list holds exactly the
        /// parameters whose DisplayInfo category name equals that category's name.
        /// </summary>
        Dictionary<CategoryInfo, List<ShotParameter>> _categoryToParameter;
        /// <summary>
        /// Five categories in ball, club, flight, group, target order. This order is the order in
        /// which _categoryToParameter is filled.
        /// </summary>
        List<CategoryInfo> _dataCategories;

        // Provided a specified amount of data is given above these predetermined values, these null values are replaced with the provided dataset's minimum value.
        // These values exist for categories that might have an erroneous value, like lowest or highest being a -1 or higher than 1000. If so, don't use that value.
        const float MaxValueAccepted = 1000f;
        /// <summary>
        /// Used only in GetAverageShot as the ClubSpeed_MS of the averaged shot when no shot had
        /// usable club data. MaxValueAccepted is the absolute-value ceiling that a club speed or
        /// angle of attack must not exceed for a shot's club data to be averaged.
        /// </summary>
        const float MinValueAccepted = 0.100f;

        #region Group Constants
        /// <summary>
        /// Parsed into Unity colours in InitializeDictionaries. Club and target categories use the
        /// same hex string, so they render in the same colour.
        /// </summary>
        public const string ClubCategoryColorHex = "#3689BF";
        public const string BallCategoryColorHex = "#13B256";
        public const string FlightCategoryColorHex = "#BF9036";
        public const string GroupCategoryColorHex = "#665DD0";
        public const string TargetCategoryColorHex = "#3689BF";

        // Category/Group strings
        public const string BallDataGroupName = "Ball Data";
        /// <summary>
        /// These names become CategoryInfo names. AllParametersOfCategory and
        /// GetAllDataInfoFromListShots match on them as plain strings, so callers must pass them
        /// exactly.
        /// </summary>
        public const string ClubDataGroupName = "Club Data";
        public const string FlightDataGroupName = "Flight Data";
        public const string GroupDataGroupName = "Group Data";
        public const string TargetDataGroupName = "Target Data";
        #endregion

        #region Param Constants
        /// <summary>
        /// Starting unit labels for each DisplayInfo. After a unit-system change they are replaced
        /// by the strings that UnitDisplaySettings reports.
        /// </summary>
        public const string ParamUnitsMph = "mph";
        public const string ParamUnitsDeg = "deg";
        public const string ParamUnitsRpm = "rpm";
        public const string ParamUnitsDps = "dps";
        public const string ParamUnitsMm = "mm";
        public const string ParamUnitsYds = "yds";
        public const string ParamUnitsFt = "ft";
        public const string ParamUnitsSqYds = "sq yds";
        public const string ParamUnitsSqMm = "sq mm";
        public const string ParamUnitsSeconds = "Seconds";
        /// <summary>
        /// Used as the unit text for Greens In Regulation, which has no physical unit.
        /// </summary>
        public const string ParamUnitsEmpty = "-";

        /// <summary>
        /// Standard .NET fixed-point format strings: F0 gives no decimals, F1 one and F2 two. For
        /// example, 3.14159 formats as "3", "3.1" and "3.14".
        /// </summary>
        public const string RoundingType0 = "F0";
        public const string RoundingType1 = "F1";
        public const string RoundingType2 = "F2";

        // Ball strings
        public const string BallSpeed = "Ball Speed";
        public const string LaunchAngle = "Launch Angle";
        public const string LaunchDirection = "Launch Direction";
        public const string SideSpin = "Side Spin";
        public const string BackSpin = "Back Spin";
        public const string SpinRate = "Spin Rate";
        public const string SpinAxisTilt = "Spin Axis Tilt";

        // Club strings
        public const string ClubSpeed = "Club Speed";
        public const string ClubSpeedAtImpactPoint = "Club Speed at Impact Point";
        public const string Efficiency = "Efficiency";
        public const string AngleOfAttack = "Angle of Attack";
        public const string ClubPath = "Club Path";
        public const string FaceToPath = "Face To Path";
        public const string LieAngle = "Lie Angle";
        public const string DynamicLoft = "Dynamic Loft";
        public const string ClosureRate = "Closure Rate";
        public const string HorizontalImpact = "Horizontal Impact";
        public const string VerticalImpact = "Vertical Impact";
        public const string FaceToTarget = "Face To Target";

        // Flight strings
        public const string Carry = "Carry";
        public const string Total = "Total";
        public const string PeakHeight = "Peak Height";
        public const string Offline = "Offline";
        public const string TotalOffline = "Total Offline";
        public const string Curve = "Curve";
        public const string DescentAngle = "Descent Angle";
        public const string HangTime = "Hang Time";

        // Group strings
        public const string Dispersion = "Dispersion";
        public const string Spray = "Spray";
        public const string Range = "Range";
        public const string Accuracy = "Accuracy";
        public const string RangeCons = "Range Cons.";
        public const string SprayCons = "Spray Cons.";
        public const string ImpactPointCons = "Impact Point Cons.";

        // Target strings
        public const string DistanceFromTarget = "Distance From Target";
        public const string TargetDistance = "Target Distance";

        public const string GreensInRegulation = "Greens In Regulation";
        #endregion

        /// <summary>
        /// Created once in the constructor and only exposed here. No method in this class calls it.
        /// </summary>
        public FlightEllipseCalculator EllipseCalculator { get; private set; }

        /// <summary>
        /// Read-only property, but it hands out the internal dictionary built at construction.
        /// </summary>
        public Dictionary<CategoryInfo, List<ShotParameter>> CategoryToParameter => _categoryToParameter;

        public ViewDataFactory(UnitDisplaySettings unitSettings, LanguageDataModel languageModel, DataSystem.DataSystemFacade dataSystemFacade, Repositories.INormalizationSessionDataSource normalizationSessionDataSource)
        {
            _unitSettings = unitSettings;
            _languageModel = languageModel;
            _dataSystemFacade = dataSystemFacade;

            // Receives the constructor argument directly, because the matching field is not
            // assigned until two lines later.
            _calculator = new ViewDataCalculator(_unitSettings, _dataSystemFacade, normalizationSessionDataSource);
            EllipseCalculator = new FlightEllipseCalculator();
            // Must stay before InitializeDictionaries, since many templates take this field as a
            // constructor argument and would otherwise receive null.
            _normalizationSessionDataSource = normalizationSessionDataSource;

            // Subscribe to unit change event to listen for user's change of units in settings.
            unitSettings.NotifyUnitSystemChange += RespondToUnitChange;

            // Runs last so the facade and normalization source are already set when the templates
            // capture them.
            InitializeDictionaries();
        }


        /// <summary>
        /// Uses the stored template as-is for one shot. An unregistered parameter, including None,
        /// logs an error and returns null rather than throwing.
        /// </summary>
        public DataInfo GetDataInfoFromShot(PerformanceShot shot, ShotParameter param)
        {
            DataInfo dataInfo = null;

            if (_parameterTemplates.ContainsKey(param))
            {
                dataInfo = _parameterTemplates[param].ProduceDataInfo(shot);
            }
            else
            {
                Debug.LogError($"Attempting to get bad data from shot : {param}");
            }
            return dataInfo;

        }

        /// <summary>
        /// Skips None, so no error is logged for it. Any other enum value without a template still
        /// gets an entry, mapped to null.
        /// </summary>
        public Dictionary<ShotParameter, DataInfo> GetAllDataInfoFromShot(PerformanceShot shot)
        {
            Dictionary<ShotParameter, DataInfo> allData = new Dictionary<ShotParameter, DataInfo>();

            foreach (ShotParameter value in System.Enum.GetValues(typeof(ShotParameter)))
            {
                if (value != ShotParameter.None)
                {
                    allData.Add(value, GetDataInfoFromShot(shot, value));
                }
            }

            return allData;
        }


        /// <summary>
        /// Returns null only for None. An unregistered parameter, or a calculation type other than
        /// Average or StdDev (for example Shot), returns a freshly built DataInfo rather than null.
        /// </summary>
        public DataInfo GetDataInfoFromListOfShots(List<PerformanceShot> shots, ShotParameter param, CalculationType calculation = CalculationType.Average)
        {
            if (param == ShotParameter.None)
                return null;

            DataInfo data = new DataInfo();

            // check if it's a real stat
            if (_parameterTemplates.ContainsKey(param))
            {
                // get the template
                var template = _parameterTemplates[param];

                // get output
                if (calculation == CalculationType.Average)
                {
                    // A new wrapper is built on every call from the stored template and its
                    // DisplayInfo. Only the average wrapper is told which parameter it serves.
                    var averageParameterTemplate = new AverageGroupParameterTemplate(template.DisplayInfo, template);
                    averageParameterTemplate.SetShotParameter(param);
                    data = averageParameterTemplate.ProduceDataInfo(shots);
                }
                else if (calculation == CalculationType.StdDev)
                {
                    data = new StdDevGroupParameterTemplate(template.DisplayInfo, template).ProduceDataInfo(shots);
                }
            }
            return data;
        }

        /// <summary>
        /// An empty category string means every registered parameter. A name matching no category
        /// yields an empty list, so the result is an empty dictionary. Values are always averages.
        /// </summary>
        public Dictionary<ShotParameter, DataInfo> GetAllDataInfoFromListShots(List<PerformanceShot> shots, string category = "")
        {
            Dictionary<ShotParameter, DataInfo> allData = new Dictionary<ShotParameter, DataInfo>();

            List<ShotParameter> parameters;

            if (category == string.Empty)
            {
                parameters = _parameterTemplates.Keys.ToList();
            }
            else
            {
                // A non-empty name never returns null here, because AllParametersOfCategory
                // returns null only for the empty string.
                parameters = AllParametersOfCategory(category);
            }

            foreach (ShotParameter value in parameters)
            {
                if (value != ShotParameter.None)
                {
                    allData.Add(value, GetDataInfoFromListOfShots(shots, value, CalculationType.Average));
                }
            }


            return allData;
        }

        /// <summary>
        /// Copies the group's shots into a list before delegating, so the list-based path is shared
        /// with the other aggregate methods.
        /// </summary>
        public DataInfo GetDataInfoFromGroup(ShotGroup group, ShotParameter param, CalculationType calculation)
        {
            var shots = group.Shots.ToList();

            return GetDataInfoFromListOfShots(shots, param, calculation);
        }
        /// <summary>
        /// Iterates every enum value including None, so the result always contains a None key
        /// mapped to null.
        /// </summary>
        public Dictionary<ShotParameter, DataInfo> GetAllDataInfoFromGroup(ShotGroup group, CalculationType calculation)
        {
            Dictionary<ShotParameter, DataInfo> allData = new Dictionary<ShotParameter, DataInfo>();

            foreach (ShotParameter value in System.Enum.GetValues(typeof(ShotParameter)))
            {
                allData.Add(value, GetDataInfoFromGroup(group, value, calculation));
            }
            return allData;
        }

        /// <summary>
        /// Flattens every group into one list, so each shot counts once rather than each group. For
        /// example, groups of 2 and 8 shots are averaged as 10 shots.
        /// </summary>
        public DataInfo GetDataInfoFromClubFamily(List<ShotGroup> groups, ShotParameter param, CalculationType calculation)
        {
            var shots = groups.SelectMany(group => group.Shots).ToList();

            return GetDataInfoFromListOfShots(shots, param, calculation);
        }

        /// <summary>
        /// Same flattening as the club-family path, applied to all of the session's shot groups.
        /// </summary>
        public DataInfo GetDataInfoFromSession(PerformanceSession session, ShotParameter param, CalculationType calculation)
        {
            var shots = session.ShotGroups.SelectMany(group => group.Shots).ToList();
            return GetDataInfoFromListOfShots(shots, param, calculation);
        }
        /// <summary>
        /// Also includes None, which maps to null, and one entry for each other enum value.
        /// </summary>
        public Dictionary<ShotParameter, DataInfo> GetAllDataInfoFromSession(PerformanceSession session, CalculationType calculation)
        {
            Dictionary<ShotParameter, DataInfo> allData = new Dictionary<ShotParameter, DataInfo>();

            foreach (ShotParameter value in System.Enum.GetValues(typeof(ShotParameter)))
            {
                allData.Add(value, GetDataInfoFromSession(session, value, calculation));
            }
            return allData;
        }

        /// <summary>
        /// The calculator returns a value paired with a flag, and only the flag is returned here.
        /// </summary>
        public bool CheckIfSet(PerformanceShot shot, ShotParameter param)
        {
            return _calculator.GetShotValue(shot, param, false).Item2;
        }

        /// <summary>
        /// A null list returns false. An empty list returns true, because All is true for no
        /// elements.
        /// </summary>
        public bool CheckIfAllInListSet(PerformanceShot shot, List<ShotParameter> param)
        {
            if (param == null)
            {
                return false;
            }

            return param.All(p => CheckIfSet(shot, p));
        }

        /// <summary>
        /// An empty name returns false, since AllParametersOfCategory gives null. An unknown
        /// non-empty name gives an empty list and so returns true.
        /// </summary>
        public bool CheckIfAllInCategorySet(PerformanceShot shot, string categoryName)
        {
            List<ShotParameter> parameters = AllParametersOfCategory(categoryName);

            return CheckIfAllInListSet(shot, parameters);
        }

        public DisplayInfo GetDisplayInfo(ShotParameter param)
        {
            if (_parameterTemplates.ContainsKey(param))
            {
                return _parameterTemplates[param].DisplayInfo;
            }
            // A new placeholder is built on each call for unregistered parameters.
            return new DisplayInfo("Null", "-");
        }

        public bool ParameterIsLocked(ShotParameter param)
        {
            // False whenever the parameter has no template, so unregistered parameters are never
            // treated as locked.
            return _parameterTemplates.ContainsKey(param) && _parameterTemplates[param].IsLocked;
        }

        public bool ParameterIsRestricted(ShotParameter param)
        {
            return _parameterTemplates.ContainsKey(param) && _parameterTemplates[param].IsRestricted;
        }

        /// <summary>
        /// Unregistered parameters report FeatureType.None.
        /// </summary>
        public PLM.Features.FeatureType ParameterFeatureType(ShotParameter param)
        {
            if (_parameterTemplates.ContainsKey(param))
            {
                return _parameterTemplates[param].FeatureType;
            }
            return PLM.Features.FeatureType.None;
        }

        /// <summary>
        /// Unregistered parameters report the Starter level.
        /// </summary>
        public PRIBEVIO.SubscriptionInfo.SubscriptionLevel ParameterLockLevel(ShotParameter param)
        {
            if (_parameterTemplates.ContainsKey(param))
            {
                return _parameterTemplates[param].LockLevel;
            }
            return PRIBEVIO.SubscriptionInfo.SubscriptionLevel.Starter;
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise it builds a new shot that takes
        /// identity and environment fields from the first shot and averages the numeric data.
        /// </summary>
        public PerformanceShot GetAverageShot(List<PerformanceShot> shots)
        {
            PerformanceShot averageShot = new PerformanceShot();

            if (shots == null || shots.Count == 0)
            {
                return null;
            }

            int numberOfShots = shots.Count;
            // Fields such as AltimeterData, FaceToPath and ImpactOffset come only from this first
            // shot. AltimeterData is read without a null check, so the first shot must carry it.
            PerformanceShot sampleShot = shots.FirstOrDefault();

            averageShot.AltimeterData = new PRIBEVIO.AltimeterData();
            averageShot.AltimeterData.AltitudeFt = sampleShot.AltimeterData.AltitudeFt;
            averageShot.AltimeterData.PressureMbar = sampleShot.AltimeterData.PressureMbar;
            averageShot.AltimeterData.TemperatureDegC = sampleShot.AltimeterData.TemperatureDegC;
            averageShot.AltimeterDataJson = sampleShot.AltimeterDataJson;
            averageShot.BallName = sampleShot.BallName;
            averageShot.BallTypeID = sampleShot.BallTypeID;
            averageShot.BayId = sampleShot.BayId;
            averageShot.CallerApplication = sampleShot.CallerApplication;
            averageShot.ClubName = sampleShot.ClubName;
            averageShot.ClubName = sampleShot.ClubName;
            averageShot.ClubProcessed = sampleShot.ClubProcessed;
            averageShot.ClubTypeID = sampleShot.ClubTypeID;
            // The average shot is stamped with the current time rather than with any source shot's
            // time.
            averageShot.Created = System.DateTime.Now;
            averageShot.DeviceName = sampleShot.DeviceName;
            averageShot.FaceToPath = sampleShot.FaceToPath;
            averageShot.FirmwareVersion = sampleShot.FirmwareVersion;
            averageShot.HardwareVersion = sampleShot.HardwareVersion;
            averageShot.ImpactOffset = sampleShot.ImpactOffset;
            // Spin axis is a plain mean over all shots. For example, -4, 0 and 7 degrees average
            // to 1.
            averageShot.SpinAxisDegrees = shots.Sum(x => x.SpinAxisDegrees) / numberOfShots;
            averageShot.ShotGroup = sampleShot.ShotGroup;

            // A fresh Ball is always assigned, but its name and type are filled only when the
            // first shot has a Ball.
            averageShot.Ball = new Zenlanix.DataStructures.Ball.Ball();

            if (sampleShot.Ball != null)
            {
                averageShot.Ball.BallName = sampleShot.Ball.BallName;
                averageShot.Ball.BallType = sampleShot.Ball.BallType;
            }

            averageShot.BallData = new SelmeDex.Models.BallData();
            // Only the first shot's BallData is null-checked. Every sum then reads BallData from
            // each shot, so all shots need it whenever the first has it. For example, ball speeds
            // of 60, 70 and 80 m/s average to 70.
            if (sampleShot.BallData != null)
            {
                averageShot.BallData.Azimuth_DEG = shots.Sum(x => x.BallData.Azimuth_DEG) / numberOfShots;
                averageShot.BallData.BackSpin_RPM = shots.Sum(x => x.BallData.BackSpin_RPM) / numberOfShots;
                averageShot.BallData.BallSpeed_MS = shots.Sum(x => x.BallData.BallSpeed_MS) / numberOfShots;
                averageShot.BallData.Elevation_DEG = shots.Sum(x => x.BallData.Elevation_DEG) / numberOfShots;
                averageShot.BallData.FlightCarryDistance_M = shots.Sum(x => x.BallData.FlightCarryDistance_M) / numberOfShots;
                averageShot.BallData.FlightDescentAngle_DEG = shots.Sum(x => x.BallData.FlightDescentAngle_DEG) / numberOfShots;
                averageShot.BallData.FlightMaxHeight_M = shots.Sum(x => x.BallData.FlightMaxHeight_M) / numberOfShots;
                averageShot.BallData.FlightOfflineDistance_M = shots.Sum(x => x.BallData.FlightOfflineDistance_M) / numberOfShots;
                averageShot.BallData.FlightTotalDistance_M = shots.Sum(x => x.BallData.FlightTotalDistance_M) / numberOfShots;
                averageShot.BallData.FlightTotalOfflineDistance_M = shots.Sum(x => x.BallData.FlightTotalOfflineDistance_M) / numberOfShots;
                averageShot.BallData.ShotDirecton_DEG = shots.Sum(x => x.BallData.ShotDirecton_DEG) / numberOfShots;
                averageShot.BallData.SideSpin_RPM = shots.Sum(x => x.BallData.SideSpin_RPM) / numberOfShots;
                averageShot.BallData.TotalSpin_RPM = shots.Sum(x => x.BallData.TotalSpin_RPM) / numberOfShots;
            }

            averageShot.Club = new Zenlanix.DataStructures.Club.Club();
            if (sampleShot.Club != null)
            {
                averageShot.Club.ClubName = sampleShot.Club.ClubName;
                averageShot.Club.ClubType = sampleShot.Club.ClubType;
            }

            // Sums are accumulated here and divided afterwards by the count of accepted shots, not
            // by the list size.
            SelmeDex.Models.ClubData data = new SelmeDex.Models.ClubData
            {
            };


            int shotsUsed = 0;
            // If the first shot has no ClubData, this whole block is skipped and the average shot
            // keeps this fresh object unchanged, without the MinValueAccepted fallback.
            if (sampleShot.ClubData != null)
            {
                for (int i = 0; i < shots.Count; i++)
                {
                    var clubData = shots[i].ClubData;

                    // if we have garbage value we dont want to use in averages 
                    if (clubData == null || Mathf.Abs(clubData.ClubSpeed_MS) > MaxValueAccepted || Mathf.Abs(clubData.AngleOfAttack_DEG) > MaxValueAccepted)
                    {
                        continue;
                    }

                    data.Algorithm += clubData.Algorithm;
                    data.AngleOfAttack_DEG += clubData.AngleOfAttack_DEG;
                    data.ClosureRate_DEGS += clubData.ClosureRate_DEGS;
                    data.ClubPath_DEG += clubData.ClubPath_DEG;
                    data.ClubSpeedAtImpact_MS += clubData.ClubSpeedAtImpact_MS;
                    data.ClubSpeed_MS += clubData.ClubSpeed_MS;
                    data.Efficiency += clubData.Efficiency;
                    data.FaceImpactHorizontal_MM += clubData.FaceImpactHorizontal_MM;
                    data.FaceImpactVertical_MM += clubData.FaceImpactVertical_MM;
                    data.FaceToTarget_DEG += clubData.FaceToTarget_DEG;
                    data.FAxis_DEG += clubData.FAxis_DEG;
                    data.Lie_DEG += clubData.Lie_DEG;
                    data.Loft_DEG += clubData.Loft_DEG;
                    shotsUsed++;
                }

                // If we actually have shots that we used in the averages then we want to divide it by the total number of those shots, otherwise we dont want to touch it at all
                if (shotsUsed > 0)
                {
                    data.Algorithm /= shotsUsed;
                    data.AngleOfAttack_DEG /= shotsUsed;
                    data.ClosureRate_DEGS /= shotsUsed;
                    data.ClubPath_DEG /= shotsUsed;
                    data.ClubSpeedAtImpact_MS /= shotsUsed;
                    data.ClubSpeed_MS /= shotsUsed;
                    data.Efficiency /= shotsUsed;
                    data.FaceImpactHorizontal_MM /= shotsUsed;
                    data.FaceImpactVertical_MM /= shotsUsed;
                    data.FaceToTarget_DEG /= shotsUsed;
                    data.FAxis_DEG /= shotsUsed;
                    data.Lie_DEG /= shotsUsed;
                    data.Loft_DEG /= shotsUsed;
                    // The identifiers come from the first shot's ClubData even if that shot was
                    // excluded as out of range.
                    data.SessionID = sampleShot.ClubData.SessionID;
                    data.ShotDate = sampleShot.ClubData.ShotDate;
                    data.ShotID = sampleShot.ClubData.ShotID;
                }
                else
                {
                    // Only club speed is set in this case, to 0.1. Every other club field is left
                    // as the fresh object holds it.
                    data.ClubSpeed_MS = MinValueAccepted;
                }
            }
            averageShot.ClubData = data;


            return averageShot;
        }

        public float ConvertShotParameterValue(ShotParameter shotParameter, float value)
        {
            // Finds the template by a linear scan and delegates to its ConvertValue. The parameter
            // must have a template, because the default pair's Value is null.
            return _parameterTemplates.ToList().FirstOrDefault(x => x.Key == shotParameter).Value.ConvertValue(value);
        }

        public DataSystem.DataSystemFacade GetFacade()
        {
            return _dataSystemFacade;
        }

        /// <summary>
        /// The order matters: categories first, then templates that reference them, then the
        /// category map, which reads the templates through AllParametersOfCategory.
        /// </summary>
        private void InitializeDictionaries()
        {
            var ballCategoryColor = new Color(0.0f / 255, 207.0f / 255, 255.0f / 255);
            // TryParseHtmlString writes through its out parameter, so the colour used is whatever
            // this call yields for the hex constant.
            ColorUtility.TryParseHtmlString(BallCategoryColorHex, out ballCategoryColor);
            var ballCategory = new CategoryInfo(BallDataGroupName, ballCategoryColor);

            var clubCategoryColor = new Color(0.0f / 255, 207.0f / 255, 255.0f / 255);
            ColorUtility.TryParseHtmlString(ClubCategoryColorHex, out clubCategoryColor);
            var clubCategory = new CategoryInfo(ClubDataGroupName, clubCategoryColor);

            var flightCategoryColor = new Color(79.0f / 255, 224.0f / 255, 178.0f / 255);
            ColorUtility.TryParseHtmlString(FlightCategoryColorHex, out flightCategoryColor);
            var flightCategory = new CategoryInfo(FlightDataGroupName, flightCategoryColor);

            var groupCategoryColor = new Color(255.0f / 255, 235.0f / 255, 40.0f / 255);
            ColorUtility.TryParseHtmlString(GroupCategoryColorHex, out groupCategoryColor);
            var groupCategory = new CategoryInfo(GroupDataGroupName, groupCategoryColor);

            var targetCategoryColor = new Color(255.0f / 255, 106.0f / 255, 0.0f / 255);
            ColorUtility.TryParseHtmlString(TargetCategoryColorHex, out targetCategoryColor);
            var targetCategory = new CategoryInfo(TargetDataGroupName, targetCategoryColor);

            // List order decides the insertion order of _categoryToParameter in the loop below.
            _dataCategories = new List<CategoryInfo>
            {
                ballCategory, clubCategory, flightCategory, groupCategory, targetCategory
            };

            // Each ShotParameter may be added only once. Dictionary.Add throws on a duplicate key,
            // so a repeated registration would fail construction.
            _parameterTemplates = new Dictionary<ShotParameter, ParameterTemplate>();

            // Ball Category
            _parameterTemplates.Add(ShotParameter.BallSpeed, new BallSpeedParameterTemplate(new DisplayInfo(BallSpeed, ParamUnitsMph, ballCategory), _normalizationSessionDataSource));
            // Ball templates take the normalization source. Azimuth is registered under the
            // "Launch Direction" label.
            _parameterTemplates.Add(ShotParameter.LaunchAngle, new LaunchAngleParameterTemplate(new DisplayInfo(LaunchAngle, ParamUnitsDeg, ballCategory), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.Azimuth, new LaunchDirectionParameterTemplate(new DisplayInfo(LaunchDirection, ParamUnitsDeg, ballCategory, true, RoundingType1), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.SideSpin, new SideSpinParameterTemplate(new DisplayInfo(SideSpin, ParamUnitsRpm, ballCategory, true, RoundingType0), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.BackSpin, new BackSpinParameterTemplate(new DisplayInfo(BackSpin, ParamUnitsRpm, ballCategory, false, RoundingType0), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.TotalSpin, new TotalSpinParameterTemplate(new DisplayInfo(SpinRate, ParamUnitsRpm, ballCategory, false, RoundingType0), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.SpinAxis, new SpinAxisParameterTemplate(new DisplayInfo(SpinAxisTilt, ParamUnitsDeg, ballCategory, true, RoundingType1), _normalizationSessionDataSource));

            // Club Category
            _parameterTemplates.Add(ShotParameter.ClubSpeed, new ClubSpeedParameterTemplate(new DisplayInfo(ClubSpeed, ParamUnitsMph, clubCategory)));
            // Club templates take only their DisplayInfo and no normalization source.
            _parameterTemplates.Add(ShotParameter.ClubSpeedImpactPoint, new ClubSpeedAtImpactPointTemplate(new DisplayInfo(ClubSpeedAtImpactPoint, ParamUnitsMph, clubCategory)));
            // Efficiency starts with empty unit text and two decimals. RespondToUnitChange may
            // replace its unit label later.
            _parameterTemplates.Add(ShotParameter.Efficiency, new EfficiencyParameterTemplate(new DisplayInfo(Efficiency, string.Empty, clubCategory, false, RoundingType2)));
            _parameterTemplates.Add(ShotParameter.AttackAngle, new AttackAngleParameterTemplate(new DisplayInfo(AngleOfAttack, ParamUnitsDeg, clubCategory, true, RoundingType1)));
            _parameterTemplates.Add(ShotParameter.ClubPath, new ClubPathParameterTemplate(new DisplayInfo(ClubPath, ParamUnitsDeg, clubCategory, true, RoundingType1)));
            _parameterTemplates.Add(ShotParameter.FaceToPath, new FaceToPathParameterTemplate(new DisplayInfo(FaceToPath, ParamUnitsDeg, clubCategory, true, RoundingType1)));
            _parameterTemplates.Add(ShotParameter.ClubLie, new ClubLieParameterTemplate(new DisplayInfo(LieAngle, ParamUnitsDeg, clubCategory, true, RoundingType1)));
            _parameterTemplates.Add(ShotParameter.ClubLoft, new ClubLoftParameterTemplate(new DisplayInfo(DynamicLoft, ParamUnitsDeg, clubCategory, true, RoundingType1)));
            _parameterTemplates.Add(ShotParameter.ClosingRate, new ClosingRateParameterTemplate(new DisplayInfo(ClosureRate, ParamUnitsDps, clubCategory, false, RoundingType0)));
            _parameterTemplates.Add(ShotParameter.ImpactLat, new ImpactLatParameterTemplate(new DisplayInfo(HorizontalImpact, ParamUnitsMm, clubCategory, true, RoundingType0)));
            _parameterTemplates.Add(ShotParameter.ImpactVert, new ImpactVertParameterTemplate(new DisplayInfo(VerticalImpact, ParamUnitsMm, clubCategory, true, RoundingType0)));
            _parameterTemplates.Add(ShotParameter.FaceToTarget, new FaceToTargetParameterTemplate(new DisplayInfo(FaceToTarget, ParamUnitsDeg, clubCategory, true, RoundingType1)));

            // Flight category
            _parameterTemplates.Add(ShotParameter.Carry, new CarryParameterTemplate(new DisplayInfo(Carry, ParamUnitsYds, flightCategory), _normalizationSessionDataSource));
            // Flight templates all take the normalization source. Those built with the short
            // DisplayInfo form get that constructor's defaults for sign and rounding.
            _parameterTemplates.Add(ShotParameter.TotalDistance, new TotalDistanceParameterTemplate(new DisplayInfo(Total, ParamUnitsYds, flightCategory), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.Peak, new PeakParameterTemplate(new DisplayInfo(PeakHeight, ParamUnitsFt, flightCategory), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.Offline, new OfflineParameterTemplate(new DisplayInfo(Offline, ParamUnitsYds, flightCategory, true, RoundingType1), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.TotalOffline, new TotalOfflineParameterTemplate(new DisplayInfo(TotalOffline, ParamUnitsYds, flightCategory, true, RoundingType1), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.Curve, new CurveParameterTemplate(new DisplayInfo(Curve, ParamUnitsYds, flightCategory, true, RoundingType0), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.DescentAngle, new DescentAngleParameterTemplate(new DisplayInfo(DescentAngle, ParamUnitsDeg, flightCategory), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.HangTime, new HangTimeParameterTemplate(new DisplayInfo(HangTime, ParamUnitsSeconds, flightCategory), _normalizationSessionDataSource));


            // Group Category
            _parameterTemplates.Add(ShotParameter.DispersionArea, new DispersionAreaParameterTemplate(new DisplayInfo(Dispersion, ParamUnitsSqYds, groupCategory, false, RoundingType1, true, CalculationType.Shot)));
            // Group DisplayInfos carry a calculation type of Shot, or StdDev for the consistency
            // range and spray. Only Accuracy, ARange and ASpray also take the normalization
            // source.
            _parameterTemplates.Add(ShotParameter.DispersionWidth, new DispersionWidthParameterTemplate(new DisplayInfo(Spray, ParamUnitsYds, groupCategory, false, RoundingType1, true, CalculationType.Shot)));
            _parameterTemplates.Add(ShotParameter.DispersionLength, new DispersionLengthParameterTemplate(new DisplayInfo(Range, ParamUnitsYds, groupCategory, false, RoundingType1, true, CalculationType.Shot)));
            _parameterTemplates.Add(ShotParameter.Accuracy, new AccuracyParameterTemplate(new DisplayInfo(Accuracy, ParamUnitsSqYds, groupCategory, false, RoundingType1, true, CalculationType.Shot), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.ARange, new ARangeParameterTemplate(new DisplayInfo(RangeCons, ParamUnitsYds, groupCategory, false, RoundingType1, true, CalculationType.StdDev), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.ASpray, new ASprayParameterTemplate(new DisplayInfo(SprayCons, ParamUnitsYds, groupCategory, false, RoundingType1, true, CalculationType.StdDev), _normalizationSessionDataSource));
            _parameterTemplates.Add(ShotParameter.ImpactConsistency, new ImpactConsistencyParameterTemplate(new DisplayInfo(ImpactPointCons, ParamUnitsSqMm, groupCategory, false, RoundingType0, true, CalculationType.Shot)));

            // Target Category
            _parameterTemplates.Add(ShotParameter.DistanceToTarget, new DistanceToTargetParameterTemplate(new DisplayInfo(DistanceFromTarget, ParamUnitsYds, targetCategory)));
            // The only template given the data system facade. The other two target parameters use
            // the DisplayInfo alone.
            _parameterTemplates.Add(ShotParameter.HitTargetDistance, new HitTargetParameterTemplate(new DisplayInfo(TargetDistance, ParamUnitsYds, targetCategory, false, RoundingType1, true, CalculationType.Shot), _dataSystemFacade));
            _parameterTemplates.Add(ShotParameter.GreensInReg, new GreensInRegulationParameterTemplate(new DisplayInfo(GreensInRegulation, ParamUnitsEmpty, targetCategory, false, RoundingType0, true, CalculationType.Shot)));


            // Categories whose name matches no template still get an entry, with an empty list.
            _categoryToParameter = new Dictionary<CategoryInfo, List<ShotParameter>>();
            // Sort paramters into their categories
            foreach (var category in _dataCategories)
            {
                _categoryToParameter.Add(category, AllParametersOfCategory(category.name));
            }

        }

        /// <summary>
        /// The system argument is not read. Each parameter's new unit text comes from
        /// _unitSettings, so that object must already reflect the change when it raises the event.
        /// </summary>
        private void RespondToUnitChange(UnitSystem system)
        {
            foreach (ShotParameter value in System.Enum.GetValues(typeof(ShotParameter)))
            {
                if (value != ShotParameter.None)   // For some reason we are including None enum, so we want to skip it to avoid null issues.
                {
                    var unitText = _unitSettings.GetSelectedParamUnitString(value);

                    // Enum values without a template are skipped, which keeps the handler from
                    // throwing on unregistered parameters.
                    if (_parameterTemplates.ContainsKey(value))
                    {
                        _parameterTemplates[value].DisplayInfo.SetUnitText(unitText);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty name, which callers treat as "no list". Otherwise it scans
        /// every template on each call and matches the category by name string, not by object.
        /// </summary>
        private List<ShotParameter> AllParametersOfCategory(string name)
        {
            if (name == string.Empty)
            {
                return null;
            }
            return _parameterTemplates.Keys.ToList().Where(info => _parameterTemplates[info].DisplayInfo.Category.name == name).ToList();
        }

        /// <summary>
        /// Returns a new list on each call, so callers can modify it without affecting the
        /// registered templates.
        /// </summary>
        public List<ShotParameter> GetAllShotParameters()
        {
            return _parameterTemplates.Keys.ToList();
        }
    }
}
