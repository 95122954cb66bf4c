using FSXMath;
using Zenlanix.PLM.Features;
using System;
using Zenlanix.Coordinators;
using Zenlanix.Repositories;
using PRIBEVIO;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ParameterTemplate is a base class that handle generation of DataInfos based on calculations provided by the class.
    /// </summary>
    public class ParameterTemplate
    {
        #region Private Fields

        protected ShotParameter _parameter;
        protected CalculationType _calculationType;
        protected SubscriptionInfo.SubscriptionLevel _lockLevel;
        protected INormalizationSessionDataSource _normalizationSessionDataSource;

        #endregion Private Fields

        #region Public Properties
        public DisplayInfo DisplayInfo { get; private set; }

        public SubscriptionInfo.SubscriptionLevel LockLevel { get { return _lockLevel; } }

        public FeatureType FeatureType { get { return _feature; } }
        
        #endregion Public Properties

        /// <summary>
        /// Returns if the parameter the user is viewing is locked due to their subscription.
        /// </summary>
        public virtual bool IsLocked { get { return ServiceLocator.Instance.SubscriptionManager.ShouldLock(_lockLevel); } }

        /// <summary>
        /// Returns if the parameter the user is viewing is restricted due to not having the appropriate binary codes.
        /// </summary>
        public virtual bool IsRestricted { get { return ServiceLocator.Instance.SubscriptionManager.IsDeviceRestricted(_feature); ; }}

        /// <summary>
        /// Basic by default; subclasses override it in their constructors, directly or through
        /// SetFeatureFromLockLevel.
        /// </summary>
        protected FeatureType _feature = FeatureType.BasicShotParameter;
        #region Constructors
        /// <summary>
        /// Derived templates leave the normalization source null when they use the other
        /// constructor, and normalization mode then counts as off.
        /// </summary>
        public ParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) : this(displayInfo)
        {
            _normalizationSessionDataSource = normalizationSessionDataSource;
        }

        public ParameterTemplate( DisplayInfo displayInfo ) {
            DisplayInfo = displayInfo;
            _calculationType = displayInfo.CalculationType;
        }

        #endregion Constructors

        #region Public Methods
        public DataInfo ProduceDataInfo(PerformanceShot shot)
        {
            // Unlike the group version, no display-value formatter is passed here.
            var (value, isDataGood) = GetShotValue(shot);
            return new DataInfo(DisplayInfo,
                value,
                _parameter,
                _calculationType,
                isDataGood,
                IsLocked || IsRestricted);
        }

        public virtual string GetDisplayValue( DataInfo info ) {
            return DisplayInfoToolsCoordinator.GetDisplayInfoForParameter( info );
        }

        public virtual float ConvertValue(float parameterValue) {
            return parameterValue;
        }

        /// <summary>
        /// The default gives 0 marked good; subclasses replace it and default to not good.
        /// </summary>
        public virtual (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if ( shot == null ) {
                throw new System.NullReferenceException( $"Shot was Null in {ToString()}" );
            }

            var defaultValue = 0.0f;
            var isDataGood = true;

            return (defaultValue , isDataGood);
        }

        /// <summary>
        /// Takes a float value and determines if it is a NaN, Infinity, MinValue or MaxValue value.
        /// </summary>
        /// <param name="parameterValue">The value to determine if its good data.</param>
        /// <returns>Returns a boolean saying whether or not the value is &quot;good data&quot;.</returns>
        protected virtual bool IsGoodData( float parameterValue ) {
            var isNaN = float.IsNaN( parameterValue );
            var isInfinity = float.IsInfinity( parameterValue );
            // MinValue and MaxValue are treated as sentinel values and rejected just like NaN and
            // infinity.
            return !( ( ( parameterValue == float.MinValue ) || ( parameterValue == float.MaxValue ) ) || isInfinity || isNaN );
        }

        protected void SetFeatureFromLockLevel()
        {
            // STANDARD maps to Silver, PRO to Gold, and every other level to Basic; call it after
            // setting _lockLevel.
            _feature =  _lockLevel == SubscriptionInfo.SubscriptionLevel.STANDARD ? FeatureType.SilverShotParameter : _lockLevel == SubscriptionInfo.SubscriptionLevel.PRO ? FeatureType.GoldShotParameter : FeatureType.BasicShotParameter;
        }
        #endregion Public Methods
    }
}
