/*
 * Measures the side-to-side spread of a shot group: the gap between the largest and smallest
 * offline flight distance among its enabled shots. GetShotValue needs ball data on the given shot
 * and at least two enabled shots in its group. It picks normalized or raw ball data from the
 * normalization mode and group state, then passes the spread through ConvertValue and IsGoodData.
 * With fewer than two enabled shots it returns (0, false).
 */
using System.Linq;
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using SelmeDex.Models;
using MiveZa.UI.Reports.ClubScreen;
using Zenject;

namespace Zenlanix.UnitDisplay
{
    public class DispersionWidthParameterTemplate : DistanceParameterTemplate
    {
        public DispersionWidthParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.DispersionWidth;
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
                if (shot.ShotGroup.Shots.Count(x => x.Enabled) >= 2)
                {
                    // All three conditions must hold for normalized data to be used; otherwise
                    // GetShotSpray reads each shot's BallData.
                    bool isNormalizedActive = _normalizationSessionDataSource != null &&
                                              _normalizationSessionDataSource.IsNormalizationModeOn &&
                                              shot.ShotGroup.IsGroupNormalized();

                    shotValue = GetShotSpray(shot.ShotGroup, isNormalizedActive);

                    shotValue = ConvertValue(shotValue);
                    isShotDataGood = IsGoodData(shotValue);
                }
            }

            return (shotValue, isShotDataGood);
        }

        /// <summary>
        /// Offline values keep their sign, so shots on both sides widen the spread. Example: -8, 3
        /// and 5 metres give 5 - (-8) = 13 metres before conversion.
        /// </summary>
        private float GetShotSpray(ShotGroup group, bool isNormalized)
        {
            float greatestOffline = float.NegativeInfinity;
            float shortestOffline = float.PositiveInfinity;

            foreach (var shot in group.Shots)
            {
                if (!shot.Enabled) continue;
                    
                var flightOfflineDistance = isNormalized ? shot.BallNormalizationData.FlightOfflineDistance_M : shot.BallData.FlightOfflineDistance_M;
                    
                if (flightOfflineDistance > greatestOffline)
                {
                    greatestOffline = flightOfflineDistance;
                }

                if (flightOfflineDistance < shortestOffline)
                {
                    shortestOffline = flightOfflineDistance;
                }
            }

            return greatestOffline - shortestOffline;
        }
    }
}
