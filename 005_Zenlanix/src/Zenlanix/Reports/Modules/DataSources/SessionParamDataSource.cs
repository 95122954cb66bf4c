/*
 * Adds keys for one shot parameter across the session's groups: its display name, its unit and its
 * average value. The constructor wraps the inherited session layer with these keys. The copy
 * constructor reuses the source's layer and parameter.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Repositories;
using Zenlanix.Reports.Modules.DataInterpreters;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class SessionParamDataSource : SessionDataSource
    {
        public ShotParameter ShotParameter;
        /// <summary>
        /// An auto property override with its own backing field, set only in the constructors;
        /// lookups through this object use it instead of the session layer field.
        /// </summary>
        protected override StringDataInterpreter StringDataInterpreter { get; }

        /// <summary>
        /// ShotParameter must be set before this runs. The average is taken over all ShotGroups
        /// through the club-family lookup, and the calculation is set to Average again before
        /// DisplayValue formats it. ParamName is not upper-cased, unlike the root {param}Name keys.
        /// </summary>
        private Dictionary<string, string> ConstructStringDataInjectionDictionary()
        {
            Dictionary<string, string> stringDataDictionary = new Dictionary<string, string>();
            ShotParameter shotParam = ShotParameter;
            DisplayInfo displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParam);
            DataInfo dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromClubFamily(ShotGroups, shotParam, CalculationType.Average);

            string paramName = displayInfo.Name;
            stringDataDictionary.Add("ParamName", paramName);
            string paramUnit = displayInfo.Unit;
            stringDataDictionary.Add("ParamUnit", paramUnit);
            dataInfo.SetCalculation(CalculationType.Average);
            string average = dataInfo.DisplayValue();
            stringDataDictionary.Add("AverageValue", average);

            return stringDataDictionary;
        }

        public SessionParamDataSource(SessionDataSource sessionDataSource, ShotParameter shotParam, SessionDataAggregator sessionDataAggregator) : base(sessionDataSource, sessionDataAggregator)
        {
            ShotParameter = shotParam;
            Dictionary<string, string> stringDataDictionary = ConstructStringDataInjectionDictionary();
            // base.StringDataInterpreter resolves to SessionDataSource's override, so the session
            // layer sits directly below this one.
            StringDataInterpreter = new StringDataInterpreter(base.StringDataInterpreter, stringDataDictionary, "{{", "}}");
        }

        public SessionParamDataSource(SessionParamDataSource sessionParamDataSource, SessionDataAggregator sessionDataAggregator) : base(sessionParamDataSource, sessionDataAggregator)
        {
            if (sessionParamDataSource == null)
            {
                Tools.Logger.LogError("DataSource was null!");
                return;
            }

            ShotParameter = sessionParamDataSource.ShotParameter;
            StringDataInterpreter = sessionParamDataSource.StringDataInterpreter;
        }

        public static SessionParamDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is SessionParamDataSource sessionParamDataSource) return sessionParamDataSource;
            throw new InvalidCastException("Failed to cast DataSource to SessionParamDataSource");
        }
    }
}
