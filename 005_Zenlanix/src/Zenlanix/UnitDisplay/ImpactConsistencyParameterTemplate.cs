/*
 * Measures how tightly club face impacts cluster across a shot group, as the area of a
 * standard-deviation ellipse. GetShotValue needs club data on the given shot and at least three
 * enabled shots. GetImpactConsistency then averages the group for the club view and takes the
 * horizontal and vertical standard deviations of impact positions around that average. It hands
 * these to the shared ellipse calculator. The area is not passed through ConvertValue.
 */
using System.Linq;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine;
using Zenject;

namespace Zenlanix.UnitDisplay
{
    public class ImpactConsistencyParameterTemplate : AreaParameterTemplate
    {
        public ImpactConsistencyParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.ImpactConsistency;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            float shotValue = 0;
            bool isShotDataGood = false;

            if (shot.ClubData != null)
            {
                if (shot.ShotGroup.Shots.Where(x => x.Enabled).ToList().Count < 3)
                {
                    // impact consistency requires at least 3 enabled shots
                    return (shotValue, isShotDataGood);
                }
                
                shotValue = GetImpactConsistency(shot.ShotGroup);
                isShotDataGood = IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }

        /// <summary>
        /// The average shot's club data supplies the centre point in millimetres; group.Shots is
        /// passed as is, disabled shots included, to both helpers.
        /// </summary>
        private float GetImpactConsistency(ShotGroup group)
        {
            PerformanceShot average = ClubReportScreen.GetAverageShotForClubView(group.Shots);
            Vector2 stdDev =
                ClubFaceView.GetStandardDeviationsOfClubPositions(group.Shots, new Vector2(average.ClubData.FaceImpactHorizontal_MM, average.ClubData.FaceImpactVertical_MM));
            // stdDev.x is the horizontal and stdDev.y the vertical spread, matching the order of
            // the centre vector above.
            float consistency = ServiceLocator.Instance.ViewDataFactory.EllipseCalculator
                .GetStandardDeviationEllipseArea(stdDev.x, stdDev.y);

            return consistency;
        }
    }
}
