/*
 * Computes how far a target-practice shot finished from its target, in display distance units.
 * GetShotValue needs ball data, asks GetDistanceToTarget for a raw distance and converts it. It
 * marks the result good only when it is non-zero and accepted by IsGoodData. GetDistanceToTarget
 * returns NaN for shots outside target practice or when a step throws (the exception is logged), 0
 * when no path exists, and otherwise the straight-line distance from the target point to the
 * chosen endpoint.
 */
using System;
using System.Linq;
using Zenlanix.Components.TargetPractice;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using static PRIBEVIO.SubscriptionInfo;
using SelmeDex.Models;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class DistanceToTargetParameterTemplate : DistanceParameterTemplate
    {
        /// <summary>
        /// Fixed x and z offsets that place the target point built in GetDistanceToTarget; the
        /// target's z is this z offset plus the shot's target distance.
        /// </summary>
        private const int TargetGreenOffsetX = 430;
        private const int TargetGreenOffsetZ = 245;
        
        public DistanceToTargetParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.DistanceToTarget;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            float shotValue = 0;
            bool isShotDataGood = false;

            if (shot.BallData != null)
            {
                shotValue = GetDistanceToTarget(shot);
                shotValue = ConvertValue(shotValue);
                isShotDataGood = shotValue != 0 && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }

        private float GetDistanceToTarget(PerformanceShot shot)
        {
            try
            {
                if (!shot.UsesTargetPractice)
                {
                    return float.NaN;
                }
                
                // In carry mode the endpoint is the last in-flight projectile position; otherwise
                // the post-roll endpoint is used.
                bool carrySelected = shot.ShotGroup.CarryTargetMode;

                // Unlike the dispersion templates, this choice does not check whether the group is
                // normalized; only the source and its mode decide.
                var projectilePositions = (_normalizationSessionDataSource != null &&
                                          _normalizationSessionDataSource.IsNormalizationModeOn) ? shot.ProjectilePositionsNormalization : shot.ProjectilePositions;
                                                
                
                if (projectilePositions != null)
                {
                    var selectedEndpoint = carrySelected ? projectilePositions.Last() : shot.EndpointAfterRolling;
                    var targetDistance = shot.IsStatic ? shot.TargetPosition : shot.RandomizedDistance;
                    // The target's y is copied from the rolled endpoint, so in roll mode the
                    // distance is purely horizontal. Example: a target distance of 150 puts the
                    // target at (430, y, 395), and an endpoint at (433, y, 391) is 5 away.
                    return Vector3.Distance(new Vector3(TargetGreenOffsetX, shot.EndpointAfterRolling.y, TargetGreenOffsetZ + targetDistance), selectedEndpoint);
                }

                return 0;

            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
                return float.NaN;
            }
        }
    }
}
