/*
 * Turns raw shot measurements into display numbers for single shots, shot groups, lists of shots,
 * club families and whole sessions. GetShotValue is the core: it picks one metric from a shot's
 * ball, club or group data, drops sentinel and non-finite results, and then converts metric base
 * units into the user's selected units. The aggregate methods reach per-shot values through
 * ShotAverage and ShotAccuracy, which both call GetShotValue with conversion on, so averages and
 * deviations come out in display units. Group dispersion figures go to a FlightEllipseCalculator
 * or to the local range and spray helpers, with a normalized flag taken from the optional
 * normalization data source.
 */
using System;
using System.Linq;
using DataSystem;
using FSXMath;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// Stateless between calls apart from the injected settings, so one instance can serve every
    /// shot, group and session query; each result is a (value, set) pair where set false means the
    /// value should not be shown.
    /// </summary>
    public class ViewDataCalculator
    {
        /// <summary>
        /// Supplies the selected unit index and the parameter type for each ShotParameter; only
        /// ConvertShotParameterValue reads it.
        /// </summary>
        private UnitDisplaySettings unitSettings;
        /// <summary>
        /// Owns the ellipse-based dispersion, precision, range, spray and impact-area maths for
        /// groups.
        /// </summary>
        private FlightEllipseCalculator ellipseCalculator;
        private DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// May be null; every reader treats null as normalization off.
        /// </summary>
        private INormalizationSessionDataSource _normalizationSessionDataSource;

        public ViewDataCalculator(UnitDisplaySettings unitDisplay, DataSystemFacade dataSystemFacade, INormalizationSessionDataSource normalizationSessionDataSource)
        {
            unitSettings        = unitDisplay;
            _normalizationSessionDataSource = normalizationSessionDataSource;
            _dataSystemFacade = dataSystemFacade;
            // Created here rather than injected, so every calculator has its own ellipse helper.
            ellipseCalculator         = new FlightEllipseCalculator();
        }
        
        /// <summary>
        /// Returns the metric for one shot and whether it is valid. With convert true the value is
        /// in display units; with convert false it stays in the base units used below (metres, m/s,
        /// degrees, rpm).
        /// </summary>
        public (float, bool) GetShotValue(PerformanceShot shot, ShotParameter param, bool convert = true)
        {
            var mainValue = 0f;
            var set       = false;

            var ball = shot.BallData;
            var club = shot.ClubData;
            
            var normalized = false;
            
            INormalizationSessionDataSource normalizeData = _normalizationSessionDataSource;
            // Normalized data is used only when the source exists, its mode is on and the shot's
            // own group reports itself normalized; a shot with no group gives false here.
            normalized = normalizeData != null && (normalizeData.IsNormalizationModeOn && shot.ShotGroup != null &&
                                                   shot.ShotGroup.IsGroupNormalized());
            
            //   BALL FLIGHT   //
            switch (param)
            {
                // Each ball-flight case leaves set false and the value 0 when the shot has no
                // BallData, so callers skip the shot rather than averaging in a zero.
                case ShotParameter.BallSpeed:
                    if (ball == null)
                    {
                        break;
                    }

                    mainValue = ball.BallSpeed_MS;
                    set       = true;
                    break;
                case ShotParameter.Carry:
                    if (ball == null)
                    {
                        break;
                    }

                    mainValue = ball.FlightCarryDistance_M;
                    set       = true;
                    break;
                case ShotParameter.LaunchAngle:
                    if (ball == null)
                    {
                        break;
                    }

                    mainValue = ball.Elevation_DEG;
                    set       = true;
                    break;
                case ShotParameter.Azimuth:
                    if (ball == null)
                    {
                        break;
                    }

                    mainValue = ball.Azimuth_DEG;
                    set       = true;
                    break;
                case ShotParameter.SideSpin:
                    // Spin values also require SpinProcessed; until then the shot reports no spin
                    // at all rather than a zero.
                    if ((ball == null) || !shot.SpinProcessed)
                    {
                        break;
                    }

                    mainValue = ball.SideSpin_RPM;
                    set       = true;
                    break;
                case ShotParameter.BackSpin:
                    if ((ball == null) || !shot.SpinProcessed)
                    {
                        break;
                    }

                    mainValue = ball.BackSpin_RPM;
                    set       = true;
                    break;
                case ShotParameter.TotalSpin:
                    if ((ball == null) || !shot.SpinProcessed)
                    {
                        break;
                    }

                    mainValue = ball.TotalSpin_RPM;
                    set       = true;
                    break;
                case ShotParameter.SpinAxis:
                    if ((ball == null) || !shot.SpinProcessed)
                    {
                        break;
                    }

                    // Spin axis is read from the shot rather than from BallData, but is still
                    // gated on ball data and processed spin.
                    mainValue = shot.SpinAxisDegrees; 
                    set       = true;
                    break;
                case ShotParameter.Peak:
                    if (ball == null)
                    {
                        break;
                    }

                    mainValue = ball.FlightMaxHeight_M;
                    set       = true;
                    break;
                case ShotParameter.TotalOffline:
                    // A total distance of exactly 0 is treated as no roll-out data, so total
                    // offline is reported unset too.
                    if (ball == null || ball.FlightTotalDistance_M == 0)
                    {
                        break;
                    }
                    
                    mainValue = ball.FlightTotalOfflineDistance_M;
                    set = true;
                    break;
                
                case ShotParameter.Offline:
                    if (ball == null)
                    {
                        break;
                    }

                    mainValue = ball.FlightOfflineDistance_M;
                    set       = true;
                    break;
                case ShotParameter.TotalDistance:
                    // Same zero-distance gate as total offline: a shot with no total distance is
                    // not shown as 0.
                    if (ball == null || ball.FlightTotalDistance_M == 0)
                    {
                        break;
                    }
                    mainValue = ball.FlightTotalDistance_M;
                    set       = true;
                    break;
                case ShotParameter.Curve:
                    if (ball == null)
                    {
                        break;
                    }

                    // The landing angle off the target line is asin(offline / carry); subtracting
                    // the launch azimuth and taking the sine times carry gives the lateral
                    // distance of the landing point from the start line. Example: offline 10,
                    // carry 100 gives theta about 0.1002 rad; azimuth 2 degrees is 0.0349 rad;
                    // sin(0.0653) times 100 is about 6.5. A carry of 0 or a ratio above 1 makes
                    // NaN or infinity, which the check after the switch turns into (0, false).
                    var theta = Mathf.Asin(ball.FlightOfflineDistance_M / ball.FlightCarryDistance_M);
                    var radians = ball.Azimuth_DEG * Mathf.Deg2Rad;
                    mainValue = Mathf.Sin((theta - radians)) * ball.FlightCarryDistance_M;
                    set = true;
                    break;
                case ShotParameter.DescentAngle:
                    if (club == null)
                    {
                        break;
                    }

                    // Unsigned angle in degrees between the last trajectory segment and the
                    // forward (+z) axis; this needs at least two projectile positions.
                    mainValue = Vector3.Angle((Vector3)shot.ProjectilePositions.Last() - (Vector3)shot.ProjectilePositions[shot.ProjectilePositions.Count - 2], Vector3.forward);
                    set       = true;
                    break;

                //   CLUB MODE     //
                case ShotParameter.ClubSpeed:
                    if (club == null)
                    {
                        break;
                    }

                    var clubSpeed = club.ClubSpeed_MS;
                    // Any club-speed magnitude above 1000 is treated as bad data and the shot is
                    // left unset, which also keeps it out of averages.
                    if (Mathf.Abs(clubSpeed) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = clubSpeed;
                    set       = true;
                    break;
                case ShotParameter.Efficiency:
                    if (club == null)
                    {
                        break;
                    }

                    var smash = club.Efficiency;
                    // Smash is reported only when the club speed itself passes the same magnitude
                    // filter.
                    if (Mathf.Abs(club.ClubSpeed_MS) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = smash;
                    set       = true;
                    break;
                case ShotParameter.AttackAngle:
                    if (club == null)
                    {
                        break;
                    }

                    var angleOfAttack = club.AngleOfAttack_DEG;
                    if (Mathf.Abs(angleOfAttack) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = angleOfAttack;
                    set       = true;
                    break;
                case ShotParameter.ClubPath:
                    if (club == null)
                    {
                        break;
                    }

                    var clubPath = club.ClubPath_DEG;
                    
                    if (Mathf.Abs(clubPath) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = clubPath;
                    set       = true;
                    break;
                case ShotParameter.FaceToTarget:
                    if (club == null)
                    {
                        break;
                    }

                    var faceToTarget = club.FaceToTarget_DEG;
                    if (Mathf.Abs(faceToTarget) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = faceToTarget;
                    set       = true;
                    break;
                case ShotParameter.FaceToPath:
                    if (club == null)
                    {
                        break;
                    }
                    
                    var ftp = shot.FaceToPath;
                    if (Mathf.Abs(club.FaceToTarget_DEG) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = ftp;
                    set       = true;
                    break;
                case ShotParameter.ClubLie:
                    if (club == null)
                    {
                        break;
                    }

                    var lie = club.Lie_DEG;
                    if (Mathf.Abs(lie) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = lie;
                    set       = true;
                    break;
                case ShotParameter.ClubLoft:
                    if (club == null)
                    {
                        break;
                    }

                    var loft = club.Loft_DEG;
                    if (Mathf.Abs(loft) > 1000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = loft;
                    set       = true;
                    break;
                case ShotParameter.ClosingRate:
                    if (club == null)
                    {
                        break;
                    }

                    var closureRate = club.ClosureRate_DEGS;
                    // Closure rate uses a wider limit of 8000 because its units are degrees per
                    // second.
                    if (Mathf.Abs(closureRate) > 8000)    //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = closureRate;
                    set       = true;
                    break;
                case ShotParameter.ImpactLat:
                    if (club == null)
                    {
                        break;
                    }

                    // An exception while reading the impact value is written to the console and
                    // the shot stays unset; the break inside the try still leaves the switch.
                    try
                    {
                        var impactHorizontal = club.FaceImpactHorizontal_MM;
                        if (Mathf.Abs(impactHorizontal) > 1000) //  Handle bad data filters out 3K club-speeds
                        {
                            break;
                        }

                        // The millimetre reading is divided by UnitLibrary.MMConversionValue
                        // before ConvertShotParameterValue applies any user unit.
                        mainValue = impactHorizontal / UnitLibrary.MMConversionValue;
                        set       = true;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }

                    break;
                case ShotParameter.ImpactVert:
                    if (club == null)
                    {
                        break;
                    }

                    var impactVertical = club.FaceImpactVertical_MM;
                    if (Mathf.Abs(impactVertical) > 1000) //  Handle bad data filters out 3K club-speeds
                    {
                        break;
                    }

                    mainValue = impactVertical / UnitLibrary.MMConversionValue;
                    set       = true;
                    break;

                //   DISPERSION MODE   //
                case ShotParameter.DispersionArea:
                    // Group metrics read shot.ShotGroup directly and count only enabled shots; the
                    // area needs at least three, while length and width below need two.
                    if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 3)
                    {
                        break;
                    }

                    // Accuracy, range and spray below also take the normalized flag, as in the
                    // group path in GetShotGroupFloat.
                    mainValue = ellipseCalculator.CalculateDispersion(shot.ShotGroup, normalized);
                    set       = true;
                    break;
                case ShotParameter.DispersionLength:
                    // Two enabled shots are enough for a max-minus-min range along the target
                    // line.
                    if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 2)
                    {
                        break;
                    }

                    mainValue = GetShotRange(shot.ShotGroup, normalized);
                    set       = true;
                    break;
                case ShotParameter.DispersionWidth:
                    if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 2)
                    {
                        break;
                    }

                    mainValue = GetShotSpray(shot.ShotGroup, normalized);
                    set       = true;
                    break;
                case ShotParameter.Accuracy:
                    // Precision, ellipse range and ellipse spray need the same three-shot minimum
                    // as the dispersion area.
                    if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 3)
                    {
                        break;
                    }
                    mainValue = ellipseCalculator.CalculatePrecision(shot.ShotGroup, normalized); 
                    set = true;
                    break;
                case ShotParameter.ARange:
                    if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 3)
                    {
                        break;
                    }

                    mainValue = ellipseCalculator.CalculateRange(shot.ShotGroup, normalized);
                    set       = true;
                    break;
                case ShotParameter.ASpray:
                    if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 3)
                    {
                        break;
                    }

                    mainValue = ellipseCalculator.CalculateSpray(shot.ShotGroup, normalized);
                    set       = true;
                    break;
                case ShotParameter.ImpactConsistency:
                    // Any exception from the impact-consistency maths is swallowed, leaving the
                    // value 0 and unset.
                    try
                    {
                        if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count >= 3)
                        {
                            mainValue = GetImpactConsistency(shot.ShotGroup);
                            set       = true;
                        }
                    }
                    catch
                    {
                    }

                    break;
                case ShotParameter.DistanceToTarget:

                    // Set is marked true even when the helper returns NaN; the non-finite check
                    // below then turns it into (0, false).
                    mainValue = GetDistanceToTarget(shot);
                    set       = true;
                    break;

                case ShotParameter.HangTime:

                    // The projectile samples are taken as 0.01 s apart, so the whole steps before
                    // the last one give the base time. Example: 352 positions give 3.50 s. Fewer
                    // than two positions give a negative value and a hang time of 0.
                    var TIME_INTERVAL_SEC = (shot.ProjectilePositions.Count - 2) / 100.0f;
                    
                    if (TIME_INTERVAL_SEC < 0)
                    {
                        mainValue = 0f;
                    }
                    else
                    {
                        var secondLastHeight = shot.ProjectilePositions[shot.ProjectilePositions.Count - 2].y; 
                        var lastHeight = shot.ProjectilePositions[shot.ProjectilePositions.Count - 1].y; 
                        var delta = secondLastHeight - lastHeight;
                        // This is linear interpolation across the last sample step toward height
                        // 0, added as a fraction of the step. Example: heights 0.3 and -0.1 give
                        // 0.3 / 0.4 = 0.75. That value is scaled by the 0.01 s step before
                        // being added to the seconds.
                        var ratio = secondLastHeight / delta;

                        // Example: base 3.50 s with ratio 0.75 gives 3.5075 s.
                        mainValue = TIME_INTERVAL_SEC + ratio / 100.0f;
                    }
                    set = true;
                    break;
                
                case ShotParameter.None:
                    break;
                case ShotParameter.HitTargetDistance:
                    break;
                default:
                    // Unknown parameters are logged but reported as set with value 0, so they show
                    // as zero and are not skipped.
                    Debug.LogWarning($"Attempting to get a parameter that does not have a calculation: {param}");
                    set = true;
                    break;
            }
            
            var isNaN = float.IsNaN(mainValue);
            var isInfinity = float.IsInfinity(mainValue);
            // Sentinel extremes, infinity and NaN all clear the set flag, even for cases that
            // marked set true, and they skip conversion.
            if ((mainValue == float.MinValue) || (mainValue == float.MaxValue) || isInfinity || isNaN)
            {
                return (0f, false);
            }

            if (convert)
            {
                // ConvertShotParameterValue passes unset values through unchanged, so an unset
                // result is still 0.
                return (ConvertShotParameterValue(param, mainValue, set), set);
            }

            return (mainValue, set);
        }

        /// <summary>
        /// Average and StdDev pass every shot to the helpers, which drop disabled and unset shots
        /// themselves. Ellipse computes one group-level figure for the six dispersion parameters
        /// only.
        /// </summary>
        public (float, bool) GetShotGroupFloat(ShotGroup group, ShotParameter param, CalculationType calc)
        {
            var val = 0f;
            var set = false;
            
            // The snapshot list is what the helpers enumerate; the count guards below read
            // group.Shots directly.
            var allShots  = group.Shots.ToList();
            
            switch (calc)
            {
                case CalculationType.Average:
                    if (group.Shots.Count > 0)
                    {
                        var avg = ShotAverage(allShots, param);
                        val  = avg.Item1; 
                        set  = avg.Item2;
                    }
                    break;
                case CalculationType.StdDev:
                    if (group.Shots.Count > 0)
                    {
                        var accuracy = ShotAccuracy(allShots, param);
                        val = accuracy.Item1;
                        set = accuracy.Item2;
                    }

                    break;

                case CalculationType.Ellipse:
                    // The ellipse figures need at least one enabled shot in this group.
                    if (group.Shots.Where(x => x.Enabled).ToList().Count > 0)
                    {
                        bool normalized = false;
                        INormalizationSessionDataSource normalizeData = _normalizationSessionDataSource;
                        // Same normalized rule as in GetShotValue, but tested on this group rather
                        // than on a shot's group.
                        normalized = normalizeData != null && (normalizeData.IsNormalizationModeOn && group.IsGroupNormalized());

                        switch (param)
                        {
                            case ShotParameter.DispersionArea:
                                val = ellipseCalculator.CalculateDispersion(group, normalized);
                                break;
                            case ShotParameter.DispersionLength:
                                val = GetShotRange(group, normalized);
                                break;
                            case ShotParameter.DispersionWidth:
                                val = GetShotSpray(group, normalized);
                                break;
                            case ShotParameter.Accuracy:
                                val = ellipseCalculator.CalculatePrecision(group, normalized);
                                break;
                            case ShotParameter.ARange:
                                val = ellipseCalculator.CalculateRange(group, normalized);
                                break;
                            case ShotParameter.ASpray:
                                val = ellipseCalculator.CalculateSpray(group, normalized);
                                break;
                        }
                        // Unlike GetShotValue, this path has no enabled-shot minimums and no
                        // non-finite filter, and it returns the calculator result without unit
                        // conversion.
                        set = true;
                    }

                    break;
            }
            
            return (val, set);
        }
         
        /// <summary>
        /// Same Average and StdDev behaviour as the group overload, for an arbitrary list of shots;
        /// other calculation types return (0, false).
        /// </summary>
        public (float, bool) GetShotListFloat(System.Collections.Generic.List<PerformanceShot> allShots, ShotParameter param, CalculationType calc)
        {
            var val = 0f;
            var set = false;
            
            switch (calc)
            {
                case CalculationType.Average:
                    if (allShots.Count > 0)
                    {
                        var avg = ShotAverage(allShots, param);
                        val  = avg.Item1; 
                        set  = avg.Item2;
                    }
                    break;
                case CalculationType.StdDev:
                     if (allShots.Count > 0)
                    {
                        var accuracy = ShotAccuracy(allShots, param);
                        val  = accuracy.Item1; 
                        set  = accuracy.Item2;
                    }

                    break;
            }
            
            return (val, set);
        }
        
        /// <summary>
        /// Average here is an average of group averages, so each group weighs the same whatever its
        /// shot count. Example: groups averaging 100 over two shots and 130 over one shot give (100
        /// + 130) / 2 = 115, not 110.
        /// </summary>
        public (float, bool) GetClubFamilyFloat(System.Collections.Generic.List<ShotGroup> groups, ShotParameter param, CalculationType calc)
        {
            var val = 0f;
            var set = false;
            
            switch (calc)
            {
                case CalculationType.Average:
                    var total = 0f;
                    var shotCount = 0;
                    foreach (var group in groups)
                    {
                        if (group.Shots.Count > 0)
                        {
                            var allShots  = group.Shots.ToList();
                            var avg = ShotAverage(allShots, param);
                            if (avg.Item2)
                            {
                                total += avg.Item1;
                                // Counts groups that produced a valid average, not shots.
                                shotCount++;
                            }
                        }
                    }

                    if (shotCount > 0)
                    {
                        val = total / shotCount;
                        set = true;
                    }
                    break;
                case CalculationType.StdDev:
                    // Standard deviation pools every shot from every group into one list before
                    // computing a single deviation, unlike the group-weighted average above.
                    var allShotsInNotation  = new System.Collections.Generic.List<PerformanceShot>();
                    //Gather all the shots
                    foreach (var group in groups)
                    {
                        foreach (var shot in group.Shots)
                        {
                            allShotsInNotation.Add(shot);
                        }
                    }
                    
                    if (allShotsInNotation.Count > 0)
                    {
                        var accuracy = ShotAccuracy(allShotsInNotation, param);
                        val  = accuracy.Item1; 
                        set  = accuracy.Item2;
                    }
                    break;
            }
            
            return (val, set);
        }
        
        /// <summary>
        /// Same rules as GetClubFamilyFloat, using the session's groups: the average is
        /// group-weighted and the standard deviation pools all shots.
        /// </summary>
        public (float, bool) GetSessionFloat(PerformanceSession session, ShotParameter param, CalculationType calc)
        {
            var val = 0f;
            var set = false;
            
            switch (calc)
            {
                case CalculationType.Average:
                    var total = 0f;
                    var shotCount = 0;
                    foreach (var group in session.ShotGroups)
                    {
                        if (group.Shots.Count > 0)
                        {
                            var allShots  = group.Shots.ToList();
                            var avg = ShotAverage(allShots, param);
                            if (avg.Item2)
                            {
                                total += avg.Item1;
                                shotCount++;
                            }
                        }
                    }

                    if (shotCount > 0)
                    {
                        val = total / shotCount;
                        set = true;
                    }
                    break;
                case CalculationType.StdDev:
                    var allShotsInNotation  = new System.Collections.Generic.List<PerformanceShot>();
                    //Gather all the shots
                    foreach (var group in session.ShotGroups)
                    {
                        foreach (var shot in group.Shots)
                        {
                            allShotsInNotation.Add(shot);
                        }
                    }
                    
                    if (allShotsInNotation.Count > 0)
                    {
                        var accuracy = ShotAccuracy(allShotsInNotation, param);
                        val  = accuracy.Item1; 
                        set  = accuracy.Item2;
                    }
                    break;
            }
            
            return (val, set);
        }

        /// <summary>
        /// Converts a base-unit value into the unit chosen for the parameter. Unset values, a unit
        /// index of -1, Time, None and any unit without a case here all come back unchanged.
        /// </summary>
        private float ConvertShotParameterValue(ShotParameter param, float value, bool set)
        {
            var modifiedValue = value;
            
            if (!set)
            {
                return modifiedValue;
            }

            // -1 means no unit is selected for this parameter, so the base value is shown as it
            // is.
            var unit = unitSettings.GetSelectedParameterUnits(param);
            if (unit == -1)
            {
                return modifiedValue;
            }

            // The parameter type decides which unit enum the integer index is cast to; a mismatch
            // between the two would pick the wrong conversion.
            ParameterType parameterType = unitSettings.GetParameterType(param);
            
            switch (parameterType)
            {
                case ParameterType.Speed:
                    SpeedUnits speedUnits = (SpeedUnits) unit;
                    switch (speedUnits)
                    {
                        case SpeedUnits.MPH:
                            // Speeds arrive in metres per second; a selection with no case here
                            // keeps m/s.
                            modifiedValue = UnitConversion.MPS2MPH(modifiedValue);
                            break;
                        case SpeedUnits.KPH:
                            modifiedValue = UnitConversion.MPS2KPH(modifiedValue);
                            break;
                    }
                    break;
                case ParameterType.Distance:
                    DistanceUnits distanceUnits = (DistanceUnits) unit;
                    switch (distanceUnits)
                    {
                        case DistanceUnits.YDS:
                            // Distances arrive in metres, so metres needs no case and keeps the
                            // raw value.
                            modifiedValue = UnitConversion.M2YDS(modifiedValue);
                            break;
                        case DistanceUnits.MM:
                            modifiedValue = UnitConversion.M2MM(modifiedValue);
                            break;
                        case DistanceUnits.FT:
                            modifiedValue = UnitConversion.M2FT(modifiedValue);
                            break;
                        case DistanceUnits.IN:
                            modifiedValue = UnitConversion.M2IN(modifiedValue);
                            break;
                    }
                    break;
                case ParameterType.Area:
                    AreaUnits areaUnits = (AreaUnits) unit;
                    switch (areaUnits)
                    {
                        case AreaUnits.SqYds:
                            // Areas arrive in square metres and convert to square yards or square
                            // feet.
                            modifiedValue = UnitConversion.M2SqYDS(modifiedValue);
                            break;
                        case AreaUnits.SqFt:
                            modifiedValue = UnitConversion.M2SqFT(modifiedValue);
                            break;
                    }
                    break;
                case ParameterType.Time:
                    break;
                case ParameterType.None:
                    break;
            }

            return modifiedValue;
        }

        /// <summary>
        /// Mean of the converted values of the enabled shots whose GetShotValue reports set; the
        /// result is unset when no shot qualifies.
        /// </summary>
        private (float, bool) ShotAverage(System.Collections.Generic.List<PerformanceShot> shots, ShotParameter param)
        {
            var avg = 0f;
            var set = false;
            
            if (shots.Count > 0)
            {
                // The filter is lazy, so Count and Average each run it again, and GetShotValue is
                // evaluated again for every qualifying shot.
                var performanceShots = shots.Where(shot => shot.Enabled && GetShotValue(shot, param).Item2);
                if (performanceShots.Count() > 0)
                {
                    set = true;
                    avg = performanceShots.Average(shot => GetShotValue(shot, param).Item1);
                }
            }
            
            return (avg, set);
        }
        
        /// <summary>
        /// Population standard deviation (dividing by n, not n - 1) over the same enabled, valid
        /// shots that ShotAverage uses. Example: values 1 and 3 average 2, the squared differences
        /// are 1 and 1, and sqrt(2 / 2) = 1.
        /// </summary>
        private (float, bool) ShotAccuracy(System.Collections.Generic.List<PerformanceShot> shots, ShotParameter param)
        {
            var standardDeviation = 0f;
            var set = false;
            
            if (shots.Count > 0)
            {
                var performanceShots = shots.Where(shot => shot.Enabled && GetShotValue(shot, param).Item2);
                
                if (performanceShots.Count() > 0)
                {
                    // The mean comes from ShotAverage on the full list, which applies the same
                    // filter, so mean and deviation cover the same shots.
                    var (average, isValid) = ShotAverage(shots, param);
                    var sum = 0.0f;
                    var count = 0f;
                    foreach (var shot in performanceShots)
                    {
                        var averageValue = GetShotValue(shot, param);
                        if (isValid && averageValue.Item2)
                        {
                            sum += SquareDifference(averageValue.Item1, average);
                            count++;
                        }
                    }

                    if (count > 0)
                    {
                        standardDeviation = Mathf.Sqrt(sum / count);
                        set = true;
                    }
                }
            }
            
            return (standardDeviation, set);
        }

        private float SquareDifference(float a, float b)
        {
            return (a - b) * (a - b);
        }

        /// <summary>
        /// Spread along the target axis: the largest minus the smallest z of each enabled shot's
        /// last projectile position. Example: final z of 150, 160 and 170 gives 20.
        /// </summary>
        private float GetShotRange(ShotGroup group, bool isNormalized)
        {
            var max = float.NegativeInfinity;
            var min = float.PositiveInfinity;

            foreach (var shot in group.Shots)
            {
                if (shot.Enabled)
                {
                    // The normalized flag switches to the normalized trajectory, so both position
                    // lists are expected to be non-empty for enabled shots.
                    var value = !isNormalized ? shot.ProjectilePositions.Last().z : shot.ProjectilePositionsNormalization.Last().z;
                    if (value > max)
                    {
                        max = value;
                    }

                    if (value < min)
                    {
                        min = value;
                    }
                }
            }
                
            // With no enabled shot this is negative infinity minus positive infinity, which is
            // negative infinity; callers gate on an enabled count first.
            return max - min;
        }
        
        /// <summary>
        /// Side-to-side spread: the largest minus the smallest offline distance of the enabled
        /// shots.
        /// </summary>
        private float GetShotSpray(ShotGroup group, bool isNormalized)
        {
            var max = float.NegativeInfinity;
            var min = float.PositiveInfinity;

            foreach (var shot in group.Shots)
            {
                if (shot.Enabled)
                {
                    // Normalized mode reads BallNormalizationData; otherwise BallData, and either
                    // one must be present for every enabled shot.
                    var value = isNormalized ? shot.BallNormalizationData.FlightOfflineDistance_M : shot.BallData.FlightOfflineDistance_M;
                    if (value > max)
                    {
                        max = value;
                    }

                    if (value < min)
                    {
                        min = value;
                    }
                }
            }

            return max - min;
        }
        
        /// <summary>
        /// Area of the standard-deviation ellipse of face-impact positions, centred on the group's
        /// average impact point.
        /// </summary>
        private float GetImpactConsistency(ShotGroup group)
        {
            var averageShotForClubView = ClubReportScreen.GetAverageShotForClubView(group.Shots);
            // The average shot's horizontal and vertical face impact, in millimetres, is the
            // centre the deviations are measured from.
            Vector2 stdDevVec = ClubFaceView.GetStandardDeviationsOfClubPositions(group.Shots, new Vector2(averageShotForClubView.ClubData.FaceImpactHorizontal_MM, averageShotForClubView.ClubData.FaceImpactVertical_MM));
            return ellipseCalculator.GetStandardDeviationEllipseArea(stdDevVec.x, stdDevVec.y);
        }

        /// <summary>
        /// Ground-plane distance from the ball's resting or landing point to the practice target;
        /// NaN when the shot is not a target-practice shot.
        /// </summary>
        private float GetDistanceToTarget(PerformanceShot shot)
        {
            if (!shot.UsesTargetPractice)
            {
                // NaN rather than 0, so that GetShotValue reports the shot as unset.
                return float.NaN;
            }

            // Carry target mode measures from the last flight position, the landing spot;
            // otherwise it uses the point where the ball stops after rolling.
            Vector3 ballPos = shot.ShotGroup.CarryTargetMode ? shot.ProjectilePositions.Last() : shot.EndpointAfterRolling;
            // The target's z is its TargetPosition plus a fixed 245 offset, and its x is fixed at
            // 430; only x and z enter the distance, so height is ignored.
            var targetPosition = 245 + shot.TargetPosition;
            var targetPos           = new Vector2(430f, targetPosition);
            return Vector2.Distance(new Vector2(ballPos.x, ballPos.z), targetPos);
        }
    }
}
