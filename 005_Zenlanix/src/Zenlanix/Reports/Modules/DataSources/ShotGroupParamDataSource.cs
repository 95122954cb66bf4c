/*
 * Extends a shot group source with one shot parameter, adding the keys ParamName, ParamUnit,
 * AverageValue and DeviationValue for that parameter across the group. The first constructor
 * computes these values through the ServiceLocator's ViewDataFactory. It layers a new string
 * interpreter over the base class's interpreter, so base keys still resolve. The copy constructor
 * reuses the source's parameter and interpreter instead of recomputing. The overridden
 * StringDataInterpreter property hands the layered interpreter to any code that reads it through
 * the base type.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Reports.Modules.DataInterpreters;
using Zenlanix.Repositories;
using Zenlanix.UnitDisplay;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class ShotGroupParamDataSource : ShotGroupDataSource
    {
        /// <summary>
        /// Child interpreter whose parent is the base source's interpreter. Keys not found here
        /// fall through to the parent.
        /// </summary>
        private readonly StringDataInterpreter textInjectionInterpreter;
        public ShotParameter ShotParameter;
        
        public ShotGroupParamDataSource(ShotGroupDataSource shotGroupDataSource, ShotParameter shotParam, SessionDataAggregator sessionDataAggregator) 
            : base(shotGroupDataSource, sessionDataAggregator)
        {
            ShotParameter = shotParam;
            var data = ConstructStringDataInjectionDictionary();
            // base.StringDataInterpreter reads the inherited property, not this override, which
            // would still return null at this point.
            textInjectionInterpreter = new StringDataInterpreter(base.StringDataInterpreter, data); 
        }
        
        public ShotGroupParamDataSource(ShotGroupParamDataSource shotGroupParamDataSource, SessionDataAggregator sessionDataAggregator) 
            : base(shotGroupParamDataSource, sessionDataAggregator)
        {
            // With a null source, the error is logged and this object keeps a default
            // ShotParameter and a null interpreter.
            if (shotGroupParamDataSource == null)
            {
                Debug.LogError("DataSource was null!");
                return;
            }
            
            ShotParameter = shotGroupParamDataSource.ShotParameter;
            textInjectionInterpreter = shotGroupParamDataSource.textInjectionInterpreter;
        }

        protected override StringDataInterpreter StringDataInterpreter
        {
            get { return textInjectionInterpreter; }
        }

        private Dictionary<string,string> ConstructStringDataInjectionDictionary()
        {
            var retDict = new Dictionary<string, string>();
            var paramName = ShotParameter;
            var paramInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(paramName);
            // ShotGroup is set by the base constructor, which runs before this builder is called.
            var averageDataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(ShotGroup, paramName, CalculationType.Average);
            var stdDevDataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(ShotGroup, paramName, CalculationType.StdDev);
            
            var paramNameString = paramInfo.Name;
            retDict.Add("ParamName", paramNameString);
            var paramUnitString = paramInfo.Unit;
            retDict.Add("ParamUnit", paramUnitString);
            // A failed calculation is logged and stored as an empty string. Empty is not null, so
            // templates using the key still render instead of failing the lookup.
            try
            {
                averageDataInfo.SetCalculation(CalculationType.Average);
                var avgValue = averageDataInfo.DisplayValue();
                retDict.Add("AverageValue", avgValue);
            } 
            catch (Exception e) {
                Tools.Logger.LogError(e.Message);
                var noValue = string.Empty;
                retDict.Add("AverageValue", noValue);
            }
           
            try
            {
                stdDevDataInfo.SetCalculation(CalculationType.StdDev);
                var stdDevValue = stdDevDataInfo.DisplayValue();
                retDict.Add("DeviationValue", stdDevValue);
            } 
            catch (Exception e) {
                Tools.Logger.LogError(e.Message);
                var noValue = string.Empty;
                retDict.Add("DeviationValue", noValue);
            }
            
            
            return retDict;
        }

        /// <summary>
        /// Throws InvalidCastException rather than returning null when the source is another type.
        /// </summary>
        public static ShotGroupParamDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is ShotGroupParamDataSource data)
                return data;
            
            throw new InvalidCastException($"Failed to cast DataSource to {nameof(ShotGroupParamDataSource)}");
        }
    }
}
