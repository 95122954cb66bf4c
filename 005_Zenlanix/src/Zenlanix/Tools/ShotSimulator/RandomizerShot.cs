/*
 * Builds simulated launch, spin and club packets. A constructor fixes the base values, given
 * directly, taken from a recorded IShot, or given as min and max pairs. GetAllArgs wraps one fresh
 * draw of each packet into its Args type under a shared shot number. The Average methods produce
 * every value: each fills a new object by copying the min fields, or, once hasRandomRange is set,
 * by independent Random.Range draws between min and max, so GetAllArgs never hands out the stored
 * instances. SetNormalizationData edits the stored min values, and later GetAllArgs calls pick the
 * change up.
 */
using System;
using Zenlanix.ShotProcessing;
using FSXMath;
using UnityEngine;

namespace Zenlanix.Tools.ShotSimulator
{
    /// <summary>
    ///   Generates randomized shot data results for replay packets to simulate shots
    /// </summary>
    public class RandomizerShot
    {
        /// <summary>
        ///   Average ball launch parameters, or min parameters if there is a range
        /// </summary>
        private PRIBEVIO.BallLaunch minBallLaunchParameters;

        /// <summary>
        ///   Max ball launch parameters, used if there is a range
        /// </summary>
        private PRIBEVIO.BallLaunch maxBallLaunchParameters;

        /// <summary>
        ///   Average spin data parameters, or min parameters if there is a range
        /// </summary>
        private PRIBEVIO.SpinData minSpinDataParameters;

        /// <summary>
        ///   Max spin data parameters, used if there is a range
        /// </summary>
        private PRIBEVIO.SpinData maxSpinDataParameters;

        /// <summary>
        ///   Average club data parameters, or min parameters if there is a range
        /// </summary>
        private PRIBEVIO.ClubData minClubDataParameters;

        /// <summary>
        ///   Max club data parameters, used if there is a range
        /// </summary>
        private PRIBEVIO.ClubData maxClubDataParameters;

        /// <summary>
        /// Set only by the min/max constructor; while it is false the max fields are never read and
        /// may stay null.
        /// </summary>
        private bool hasRandomRange;

        /// <summary>
        /// Values are stored as given, with no range; a null argument makes GetAllArgs throw.
        /// </summary>
        public RandomizerShot(PRIBEVIO.BallLaunch dataLaunch, PRIBEVIO.SpinData dataSpin, PRIBEVIO.ClubData dataClub)
        {
            minBallLaunchParameters = dataLaunch;
            minSpinDataParameters = dataSpin;
            minClubDataParameters = dataClub;
        }

        public RandomizerShot(IShot shot)
        {
            // These empty instances let the Average calls below pass their null checks. With
            // hasRandomRange still false, those calls return field copies of the defaults, which
            // the shot values then partly overwrite.
            minBallLaunchParameters = new PRIBEVIO.BallLaunch();
            minSpinDataParameters = new PRIBEVIO.SpinData();
            minClubDataParameters = new PRIBEVIO.ClubData();

            minBallLaunchParameters = AverageBallLaunch();
            minSpinDataParameters = AverageSpinData();
            minClubDataParameters = AverageClubData();

            // Ball Launch
            minBallLaunchParameters.ShotNumber = shot.ShotDeviceNumber;
            minBallLaunchParameters.LaunchAngleDeg = shot.BallData.Elevation_DEG;
            minBallLaunchParameters.AzimuthDeg = shot.BallData.Azimuth_DEG;
            minBallLaunchParameters.BackSpinRPM = shot.BallData.BackSpin_RPM;
            minBallLaunchParameters.SideSpinRPM = shot.BallData.SideSpin_RPM;
            // The shot carries speeds in m/s while the packets use mph, so speeds are converted;
            // angles and spins pass through unchanged.
            minBallLaunchParameters.BallSpeedMPH = UnitConversion.MPS2MPH(shot.BallData.BallSpeed_MS);
            // AverageBallLaunch copies only speed, launch angle, azimuth, backspin and sidespin
            // from the base and sets world start to its own constants. These zeros therefore never
            // reach a generated packet.
            minBallLaunchParameters.TimeSinceContact_ms = 0;
            minBallLaunchParameters.RifleAxisDeg = 0;
            minBallLaunchParameters.LaunchFlags = 0;
            minBallLaunchParameters.WorldStartXmm = 0;
            minBallLaunchParameters.WorldStartYmm = 0;
            minBallLaunchParameters.WorldStartZmm = 0;

            // Spin data
            minSpinDataParameters.ShotNumber = shot.ShotDeviceNumber;
            minSpinDataParameters.BackSpinRPM = shot.BallData.BackSpin_RPM;
            minSpinDataParameters.SideSpinRPM = shot.BallData.SideSpin_RPM;
            minSpinDataParameters.TimeSinceContact_ms = 0;
            minSpinDataParameters.RifleAxisDeg = 0;
            // AverageSpinData copies only back and side spin, so these fields do not carry into
            // output either.
            minSpinDataParameters.SpinIsValid = 0;

            // Club data
            minClubDataParameters.ShotNumber = shot.ShotDeviceNumber;

            // Without club data, the club speeds, lie, loft, impact, FAxis and closing rate keep
            // the values from the empty base.
            if (shot.ClubData != null)
            {
                minClubDataParameters.ClubSpeedMPH = UnitConversion.MPS2MPH(shot.ClubData.ClubSpeed_MS);
                minClubDataParameters.ClubSpeedAtImpactMPH = UnitConversion.MPS2MPH(shot.ClubData.ClubSpeedAtImpact_MS);
                minClubDataParameters.LieDeg = shot.ClubData.Lie_DEG;
                minClubDataParameters.LoftDeg = shot.ClubData.Loft_DEG;
                minClubDataParameters.HorizontalImpact_mm = shot.ClubData.FaceImpactHorizontal_MM;
                minClubDataParameters.VerticalImpact_mm = shot.ClubData.FaceImpactVertical_MM;
                minClubDataParameters.FAxisDeg = shot.ClubData.FAxis_DEG;
                minClubDataParameters.ClosingRateDegSec = shot.ClubData.ClosureRate_DEGS;
            }

            // Path, face angle and effective loft are copied into output by AverageClubData, so
            // these zeros do reach the packets; TimeSinceContactMS is not copied.
            minClubDataParameters.TimeSinceContactMS = 0;
            minClubDataParameters.VerticalPathDeg = 0;
            minClubDataParameters.HorizontalPathDeg = 0;
            minClubDataParameters.FaceAngleDeg = 0;
            minClubDataParameters.EffectiveLoftDeg = 0;
        }

        /// <summary>
        /// Each generated field is drawn on its own between the matching min and max fields, so one
        /// packet can mix values from different ends of the ranges.
        /// </summary>
        public RandomizerShot(
            PRIBEVIO.BallLaunch minDataLaunch,
            PRIBEVIO.BallLaunch maxDataLaunch,
            PRIBEVIO.SpinData minDataSpin,
            PRIBEVIO.SpinData maxDataSpin,
            PRIBEVIO.ClubData minDataClub,
            PRIBEVIO.ClubData maxDataClub)
        {
            minBallLaunchParameters = minDataLaunch;
            minSpinDataParameters = minDataSpin;
            minClubDataParameters = minDataClub;
            maxBallLaunchParameters = maxDataLaunch;
            maxSpinDataParameters = maxDataSpin;
            maxClubDataParameters = maxDataClub;

            hasRandomRange = true;
        }

        public (PRIBEVIO.BallLaunchArgs, PRIBEVIO.SpinDataArgs, PRIBEVIO.ClubDataArgs) GetAllArgs()
        {
            // Time.time in seconds is scaled to milliseconds and truncated, e.g. 12.3456 s gives
            // 12345. The same number is stamped on all three packets so they pair up, and two
            // calls in one frame get the same number.
            uint shotNumber = (uint)(Time.time * 1000);
            return (GetLaunchDataArgs(shotNumber), GetSpinDataArgs(shotNumber), GetClubDataArgs(shotNumber));
        }

        private PRIBEVIO.BallLaunchArgs GetLaunchDataArgs(uint shotNumber = 0)
        {
            // Each of these helpers makes its own draw, so with a range the backspin in the launch
            // packet and in the spin packet come from separate draws.
            PRIBEVIO.BallLaunch launchData = AverageBallLaunch();
            launchData.ShotNumber = shotNumber;
            return new PRIBEVIO.BallLaunchArgs(launchData);
        }

        private PRIBEVIO.SpinDataArgs GetSpinDataArgs(uint shotNumber = 0)
        {
            PRIBEVIO.SpinData spinData = AverageSpinData();
            spinData.ShotNumber = shotNumber;
            return new PRIBEVIO.SpinDataArgs(spinData);
        }

        private PRIBEVIO.ClubDataArgs GetClubDataArgs(uint shotNumber = 0)
        {
            PRIBEVIO.ClubData clubData = AverageClubData();
            clubData.ShotNumber = shotNumber;
            return new PRIBEVIO.ClubDataArgs(clubData);
        }

        private PRIBEVIO.BallLaunch AverageBallLaunch()
        {
            // A fresh object is filled on every call, so generation leaves the stored min and max
            // unchanged.
            PRIBEVIO.BallLaunch averageBallLaunch = new PRIBEVIO.BallLaunch();
            if (minBallLaunchParameters == null)
            {
                throw new Exception("minBallLaunchParameters is null! This needs to be set!");
            }

            PRIBEVIO.BallLaunch minimumLaunchData = minBallLaunchParameters;

            // World start is always set to these constants, whatever the base values hold.
            averageBallLaunch.WorldStartXmm = -433;
            averageBallLaunch.WorldStartYmm = 25f;
            averageBallLaunch.WorldStartZmm = -593;

            if (hasRandomRange)
            {
                if (maxBallLaunchParameters == null)
                {
                    throw new Exception("maxBallLaunchParameters is null! This needs to be set!");
                }

                PRIBEVIO.BallLaunch maximumLaunchData = maxBallLaunchParameters;

                // Random.Range on floats returns a value between the two bounds inclusive; a field
                // whose min equals max stays fixed.
                averageBallLaunch.BallSpeedMPH = UnityEngine.Random.Range(minimumLaunchData.BallSpeedMPH, maximumLaunchData.BallSpeedMPH);
                averageBallLaunch.LaunchAngleDeg = UnityEngine.Random.Range(minimumLaunchData.LaunchAngleDeg, maximumLaunchData.LaunchAngleDeg);
                averageBallLaunch.AzimuthDeg = UnityEngine.Random.Range(minimumLaunchData.AzimuthDeg, maximumLaunchData.AzimuthDeg);
                averageBallLaunch.BackSpinRPM = UnityEngine.Random.Range(minimumLaunchData.BackSpinRPM, maximumLaunchData.BackSpinRPM);
                averageBallLaunch.SideSpinRPM = UnityEngine.Random.Range(minimumLaunchData.SideSpinRPM, maximumLaunchData.SideSpinRPM);
            }
            else
            {
                // Without a range, the five fields are copied unchanged, so repeated calls return
                // equal values apart from the shot number.
                averageBallLaunch.BallSpeedMPH = minimumLaunchData.BallSpeedMPH;
                averageBallLaunch.LaunchAngleDeg = minimumLaunchData.LaunchAngleDeg;
                averageBallLaunch.AzimuthDeg = minimumLaunchData.AzimuthDeg;
                averageBallLaunch.BackSpinRPM = minimumLaunchData.BackSpinRPM;
                averageBallLaunch.SideSpinRPM = minimumLaunchData.SideSpinRPM;
            }

            return averageBallLaunch;
        }

        private PRIBEVIO.SpinData AverageSpinData()
        {
            PRIBEVIO.SpinData averageData = new PRIBEVIO.SpinData();

            if (minSpinDataParameters == null)
            {
                throw new Exception("minSpinDataParameters is null! This needs to be set!");
            }

            PRIBEVIO.SpinData minimumData = minSpinDataParameters;

            if (hasRandomRange)
            {
                if (maxSpinDataParameters == null)
                {
                    throw new Exception("maxSpinDataParameters is null! This needs to be set!");
                }

                PRIBEVIO.SpinData maximumData = maxSpinDataParameters;

                // These draws are separate from the spins drawn in AverageBallLaunch, so with a
                // range the two packets from one GetAllArgs generally hold different spin values.
                averageData.BackSpinRPM = UnityEngine.Random.Range(minimumData.BackSpinRPM, maximumData.BackSpinRPM);
                averageData.SideSpinRPM = UnityEngine.Random.Range(minimumData.SideSpinRPM, maximumData.SideSpinRPM);
            }
            else
            {
                averageData.BackSpinRPM = minimumData.BackSpinRPM;
                averageData.SideSpinRPM = minimumData.SideSpinRPM;
            }

            return averageData;
        }

        private PRIBEVIO.ClubData AverageClubData()
        {
            // Same pattern as the other two methods: a null min throws, then the twelve club
            // fields are either drawn between min and max or copied. ShotNumber is left for the
            // caller to set.
            PRIBEVIO.ClubData averageData = new PRIBEVIO.ClubData();

            if (minClubDataParameters == null)
            {
                throw new Exception("minSpinDataParameters is null! This needs to be set!");
            }

            PRIBEVIO.ClubData minimumData = minClubDataParameters;

            if (hasRandomRange)
            {
                if (maxClubDataParameters == null)
                {
                    throw new Exception("maxSpinDataParameters is null! This needs to be set!");
                }

                PRIBEVIO.ClubData maximumData = maxClubDataParameters;

                averageData.ClubSpeedMPH = UnityEngine.Random.Range(minimumData.ClubSpeedMPH, maximumData.ClubSpeedMPH);
                averageData.ClubSpeedAtImpactMPH = UnityEngine.Random.Range(minimumData.ClubSpeedAtImpactMPH, maximumData.ClubSpeedAtImpactMPH);
                averageData.VerticalPathDeg = UnityEngine.Random.Range(minimumData.VerticalPathDeg, maximumData.VerticalPathDeg);
                averageData.HorizontalPathDeg = UnityEngine.Random.Range(minimumData.HorizontalPathDeg, maximumData.HorizontalPathDeg);
                averageData.FaceAngleDeg = UnityEngine.Random.Range(minimumData.FaceAngleDeg, maximumData.FaceAngleDeg);
                averageData.LieDeg = UnityEngine.Random.Range(minimumData.LieDeg, maximumData.LieDeg);
                averageData.LoftDeg = UnityEngine.Random.Range(minimumData.LoftDeg, maximumData.LoftDeg);
                averageData.HorizontalImpact_mm = UnityEngine.Random.Range(minimumData.HorizontalImpact_mm, maximumData.HorizontalImpact_mm);
                averageData.VerticalImpact_mm = UnityEngine.Random.Range(minimumData.VerticalImpact_mm, maximumData.VerticalImpact_mm);
                averageData.FAxisDeg = UnityEngine.Random.Range(minimumData.FAxisDeg, maximumData.FAxisDeg);
                averageData.EffectiveLoftDeg = UnityEngine.Random.Range(minimumData.EffectiveLoftDeg, maximumData.EffectiveLoftDeg);
                averageData.ClosingRateDegSec = UnityEngine.Random.Range(minimumData.ClosingRateDegSec, maximumData.ClosingRateDegSec);
            }
            else
            {
                averageData.ClubSpeedMPH = minimumData.ClubSpeedMPH;
                averageData.ClubSpeedAtImpactMPH = minimumData.ClubSpeedAtImpactMPH;
                averageData.VerticalPathDeg = minimumData.VerticalPathDeg;
                averageData.HorizontalPathDeg = minimumData.HorizontalPathDeg;
                averageData.FaceAngleDeg = minimumData.FaceAngleDeg;
                averageData.LieDeg = minimumData.LieDeg;
                averageData.LoftDeg = minimumData.LoftDeg;
                averageData.HorizontalImpact_mm = minimumData.HorizontalImpact_mm;
                averageData.VerticalImpact_mm = minimumData.VerticalImpact_mm;
                averageData.FAxisDeg = minimumData.FAxisDeg;
                averageData.EffectiveLoftDeg = minimumData.EffectiveLoftDeg;
                averageData.ClosingRateDegSec = minimumData.ClosingRateDegSec;
            }

            return averageData;
        }

        /// <summary>
        /// ballSpeed is taken in m/s and converted to mph, while the launch angle is stored as
        /// given. Only the min objects change, so with a range the lower bounds move and the max
        /// values stay put. Backspin is written to both the launch base and the spin base, so
        /// without a range the two packets agree.
        /// </summary>
        public void SetNormalizationData(float ballSpeed, float ballBackspin, float ballLaunchAngle)
        {
            minBallLaunchParameters.BallSpeedMPH = UnitConversion.MPS2MPH(ballSpeed);
            minBallLaunchParameters.BackSpinRPM = ballBackspin;
            minSpinDataParameters.BackSpinRPM = ballBackspin;
            minBallLaunchParameters.LaunchAngleDeg = ballLaunchAngle;
        }
    }
}
