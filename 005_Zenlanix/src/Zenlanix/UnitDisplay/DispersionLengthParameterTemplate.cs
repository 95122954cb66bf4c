/*
 * Reports how far apart, along the z axis, the flight endpoints of a shot group's enabled shots
 * lie, as a display distance. GetShotValue needs ball data on the given shot and at least two
 * enabled shots in its group. It then decides whether normalized trajectories apply. GetShotRange
 * returns the largest minus the smallest last projectile z, which goes through the inherited
 * ConvertValue before IsGoodData judges it.
 */
using System.Linq;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using SelmeDex.Models;
using MiveZa.UI.Reports.ClubScreen;
using Zenject;

namespace Zenlanix.UnitDisplay
{
    public class DispersionLengthParameterTemplate : DistanceParameterTemplate
    {
        public DispersionLengthParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.DispersionLength;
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
                // A spread needs two endpoints, so with fewer enabled shots the method returns (0,
                // false).
                if (shot.ShotGroup.Shots.Count(x => x.Enabled) >= 2)
                {
                    // Normalized paths are used only when a normalization source exists, its mode
                    // is on and the group itself is normalized; if any of these is false, the raw
                    // ProjectilePositions are read.
                    bool isNormalizedActive = _normalizationSessionDataSource != null &&
                                              _normalizationSessionDataSource.IsNormalizationModeOn &&
                                              shot.ShotGroup.IsGroupNormalized();

                    shotValue = GetShotRange(shot.ShotGroup, isNormalizedActive);

                    shotValue = ConvertValue(shotValue);
                    isShotDataGood = IsGoodData(shotValue);
                }
            }

            return (shotValue, isShotDataGood);
        }

        /// <summary>
        /// Shots that are disabled or have no path for the chosen mode are skipped. Example: last z
        /// values of 150, 162 and 158 give 162 - 150 = 12 before unit conversion.
        /// </summary>
        private float GetShotRange(ShotGroup group, bool isNormalizaed = false)
        {
            float greatestDistance = float.NegativeInfinity;
            float shortestDistance = float.PositiveInfinity;

            foreach (var shot in group.Shots)
            {
                var projectilePositions = isNormalizaed ? shot.ProjectilePositionsNormalization : shot.ProjectilePositions;
                if (!shot.Enabled || projectilePositions == null) continue;
                    
                var distance = projectilePositions.Last().z;
                    
                if (distance > greatestDistance)
                {
                    greatestDistance = distance;
                }

                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                }
            }

            return greatestDistance - shortestDistance;
        }
    }
}
