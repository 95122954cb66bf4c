/*
 * Computes the dispersion area of a shot's group with the ellipse calculator and converts it to
 * the selected area unit through AreaParameterTemplate.ConvertValue. It is locked at PRO, which
 * maps to the gold feature. It needs ball data on the shot and at least three enabled shots in the
 * group.
 */
using System.Linq;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using PRIBEVIO;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{

	/// <summary>
	/// DispersionAreaParameterTemplate class provides template for calculating desired metrics
	/// defined as "Dispersion Area".
	/// </summary>
	public class DispersionAreaParameterTemplate : AreaParameterTemplate
	{
		#region Constructors

        /// <summary>
        /// The area base takes no data source, so _normalizationSessionDataSource stays null and
        /// the normalized flag below is always false.
        /// </summary>
        public DispersionAreaParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.DispersionArea;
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

			if (shot.BallData != null)
			{
				// For example, three enabled shots out of six is enough, but two is not.
				if (shot.ShotGroup.Shots.Count(x=>x.Enabled) >= 3)
				{
					var isNormalizationMode = _normalizationSessionDataSource != null  && (_normalizationSessionDataSource.IsNormalizationModeOn && shot.ShotGroup.IsGroupNormalized());
                    value = ServiceLocator.Instance.ViewDataFactory.EllipseCalculator.CalculateDispersion(shot.ShotGroup, isNormalizationMode);
                    // Area conversion happens before the good-data check.
                    value = ConvertValue(value);
					isDataGood = IsGoodData(value);
				}
			}
            return (value , isDataGood);

		}
		#endregion

	}
}
