/*
 * Produces the A-Spray value for a shot from the spread of its shot group, locked at PRO with the
 * gold feature that SetFeatureFromLockLevel derives from that level. GetShotValue needs three
 * enabled shots, works out whether normalized data applies, and passes the group to the ellipse
 * calculator's spray routine.
 */
using System.Linq;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using PRIBEVIO;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ASprayParameterTemplate class provides template for calculating desired metrics
    /// defined as "A-Spray".
    /// </summary>
    public class ASprayParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public ASprayParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.ASpray;
        }

        #endregion Constructors
        #region Public Methods
        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if ( shot == null ) {
                throw new System.NullReferenceException( $"Shot was Null in {ToString()}" );
            }

            float value = 0f;
            bool isDataGood = false;

            // Disabled shots are not counted, so a group of four with two disabled gives 0 and not
            // good.
            if (shot.ShotGroup.Shots.Count(x=>x.Enabled) >= 3)
            {
                var isNormalizationMode = _normalizationSessionDataSource != null && (_normalizationSessionDataSource.IsNormalizationModeOn && shot.ShotGroup.IsGroupNormalized());
                value = ServiceLocator.Instance.ViewDataFactory.EllipseCalculator.CalculateSpray(shot.ShotGroup, isNormalizationMode);
                // IsGoodData rejects NaN, infinite and float min/max results from the calculator.
                isDataGood = IsGoodData(value);

            }

            return (value , isDataGood);
        }
        #endregion
    }
}
