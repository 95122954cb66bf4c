/*
 * Narrows shot group data to one shot and adds a ShotNumber key over the shot group's text layer.
 * The first constructor builds that layer. The copy constructor reuses the source's layer, shot
 * and number, and throws if the shot is null.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Repositories;
using Zenlanix.Reports.Modules.DataInterpreters;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class ShotDataSource : ShotGroupDataSource
    {
        public PerformanceShot Shot { get; }
        /// <summary>
        /// Given by the caller, not derived from Shot or from its position in the group.
        /// </summary>
        public int ShotNumber { get; }

        StringDataInterpreter textInjectionInterpreter;
        protected override StringDataInterpreter StringDataInterpreter => textInjectionInterpreter;

        /// <summary>
        /// Runs after ShotNumber is set; the number is written as given, so whether counting starts
        /// at 0 or 1 is up to the caller.
        /// </summary>
        private Dictionary<string, string> ConstructStringDataInjectionDictionary()
        {
            Dictionary<string, string> stringDataDictionary = new Dictionary<string, string>
            {
                {"ShotNumber", ShotNumber.ToString()}
            };

            return stringDataDictionary;
        }

        public ShotDataSource(ShotGroupDataSource shotGroupDataSource, PerformanceShot shot, int shotNumber, SessionDataAggregator sessionDataAggregator) : base(shotGroupDataSource, sessionDataAggregator)
        {
            Shot = shot;
            ShotNumber = shotNumber;
            Dictionary<string, string> stringDataDictionary = ConstructStringDataInjectionDictionary();
            // base.StringDataInterpreter is ShotGroupDataSource's override, so the shot group
            // layer sits directly below this one.
            textInjectionInterpreter = new StringDataInterpreter(base.StringDataInterpreter, stringDataDictionary, "{{", "}}");
        }

        public ShotDataSource(ShotDataSource shotDataSource, SessionDataAggregator sessionDataAggregator) : base(shotDataSource, sessionDataAggregator)
        {
            if (shotDataSource == null)
            {
                Debug.LogError("DataSource was null!");
                return;
            }

            Shot = shotDataSource.Shot;
            if (Shot == null) throw new NullReferenceException("ShotGroup was null!");
            ShotNumber = shotDataSource.ShotNumber;
            textInjectionInterpreter = shotDataSource.textInjectionInterpreter;
        }

        public static ShotDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is ShotDataSource shotDataSource) return shotDataSource;
            throw new InvalidCastException("Failed to cast DataSource to ShotGroupDataSource");
        }
    }
}
