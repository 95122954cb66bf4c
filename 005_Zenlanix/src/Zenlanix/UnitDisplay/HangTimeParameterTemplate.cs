/*
 * Derives hang time from the number of recorded projectile positions, scaling the count by a fixed
 * factor. When normalization mode is on, the normalized path is used if it has any points, with a
 * fall back to the raw path when it is null or empty. With the mode off, the raw path is used. A
 * null path gives (0, false).
 */
using System.Collections.Generic;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using static PRIBEVIO.SubscriptionInfo;
using SelmeDex.Models;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class HangTimeParameterTemplate : DistanceParameterTemplate
    {
        /// <summary>
        /// Each recorded position adds this much to the hang time, so 350 positions give 3.5.
        /// </summary>
        private const float ProjectileMultiplicationFactor = 0.01f;

        public HangTimeParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) 
            : base(displayInfo, normalizationSessionDataSource)
        {
            _lockLevel = SubscriptionLevel.Prem;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.HangTime;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            float shotValue = 0;
            bool isShotDataGood = false;

            // Unlike most templates here, this choice does not check whether the group is
            // normalized; only the source, its mode and whether normalized points exist decide.
            List<SerializableVector3> projectilePositions = (_normalizationSessionDataSource != null &&
                                      _normalizationSessionDataSource.IsNormalizationModeOn) ? (shot.ProjectilePositionsNormalization == null || shot.ProjectilePositionsNormalization.Count == 0) ? shot.ProjectilePositions : shot.ProjectilePositionsNormalization : shot.ProjectilePositions;
            if (projectilePositions != null)
            {
                var shotTime = projectilePositions.Count * ProjectileMultiplicationFactor;
                if (shotTime < 0)
                {
                    shotValue = 0;
                }
                else
                {
                    shotValue = shotTime;
                    isShotDataGood = true;
                }
            }

            return (shotValue, isShotDataGood);
        }
    }
}
