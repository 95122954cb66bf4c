/*
 * Adds the keys ParamName, ParamUnit and ShotValue for one parameter of the base class's Shot.
 * They are resolved through a string interpreter layered over the base interpreter. The copy
 * constructor shares the source's parameter and interpreter rather than rebuilding them. Unlike
 * the group version, a failing value lookup is not caught, so an exception from DisplayValue
 * propagates out of the constructor.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Reports.Modules.DataInterpreters;
using Zenlanix.Repositories;
using Zenlanix.UnitDisplay;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class ShotParamDataSource : ShotDataSource
    {
        private StringDataInterpreter textInjectionInterpreter;
        public ShotParameter ShotParameter;

        public ShotParamDataSource(ShotDataSource shotDataSource, ShotParameter shotParam, SessionDataAggregator sessionDataAggregator) 
            : base(shotDataSource, sessionDataAggregator)
        {
            ShotParameter = shotParam;
            var data = ConstructStringDataInjectionDictionary();
            // Runs after ShotParameter is set, since the dictionary builder reads it. The parent
            // is the base class's interpreter, taken before this override has a value.
            textInjectionInterpreter = new StringDataInterpreter(base.StringDataInterpreter, data); 
        }
        
        public ShotParamDataSource(ShotParamDataSource shotParamDataSource, SessionDataAggregator sessionDataAggregator) 
            : base(shotParamDataSource, sessionDataAggregator)
        {
            if (shotParamDataSource == null)
            {
                Debug.LogError("DataSource was null!");
                return;
            }
            
            ShotParameter = shotParamDataSource.ShotParameter;
            // Shares the source's interpreter instance, so both objects resolve the same
            // ShotValue.
            textInjectionInterpreter = shotParamDataSource.textInjectionInterpreter;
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
            var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(Shot, paramName);
            
            var paramNameString = paramInfo.Name;
            retDict.Add("ParamName", paramNameString);
            var paramUnitString = paramInfo.Unit;
            retDict.Add("ParamUnit", paramUnitString);
            var shotValue = dataInfo.DisplayValue();
            retDict.Add("ShotValue", shotValue);
            
            return retDict;
        }

        /// <summary>
        /// Throws on a wrong type instead of returning null.
        /// </summary>
        public static ShotParamDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is ShotParamDataSource data)
                return data;
            
            throw new InvalidCastException($"Failed to cast DataSource to {nameof(ShotParamDataSource)}");
        }
    }
}
