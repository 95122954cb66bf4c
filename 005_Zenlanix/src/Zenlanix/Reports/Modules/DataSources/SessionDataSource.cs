/*
 * Narrows the report data to one session and the shot groups shown for it, and adds a SessionName
 * key over the inherited text keys. The first constructor builds that layer. The copy constructors
 * reuse the source's layer, and the club variant swaps in a caller-given group list and club name.
 * Each constructor reads AppWorkflow from the service locator again.
 */
using System;
using Zenlanix.Repositories;
using Zenlanix.Reports.Modules.DataInterpreters;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using SytaTra;
using System.Collections.Generic;
using Zenlanix.Workflow;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class SessionDataSource : ModuleDataSource
    {
        public PerformanceSession Session { get; }

        public List<ShotGroup> ShotGroups { get; }

        public string ClubName;

        public AppWorkflowManager AppWorkflow { get; }

        public bool isNorm;
        public bool IsUsedForClubData { get; set; }
        
        /// <summary>
        /// Session layer, built with the inherited layer passed as its first constructor argument.
        /// </summary>
        private StringDataInterpreter textInjectionInterpreter;

        protected override StringDataInterpreter StringDataInterpreter => textInjectionInterpreter;

        /// <summary>
        /// SessionName is captured once here, so a later rename of the session does not change it.
        /// Session must already be set, or Session.Name throws.
        /// </summary>
        private Dictionary<string, string> ConstructStringDataInjectionDictionary()
        {
            Dictionary<string, string> stringDataDictionary = new Dictionary<string, string>
            {
                {"SessionName", Session.Name},
            };
            
            return stringDataDictionary;
        }
        
        /// <summary>
        /// Session is assigned before the dictionary is built. ModuleDataSource does not override
        /// the property, so base.StringDataInterpreter reads DataSource's field, which holds the
        /// layer taken from the source.
        /// </summary>
        public SessionDataSource(ModuleDataSource moduleDataSource, PerformanceSession session, List<ShotGroup> shotGroups, SessionDataAggregator sessionDataAggregator) : base(moduleDataSource, sessionDataAggregator)
        {
            Session = session;
            ShotGroups = shotGroups;
            Dictionary<string, string> stringDataDictionary = ConstructStringDataInjectionDictionary();
            textInjectionInterpreter = new StringDataInterpreter(base.StringDataInterpreter, stringDataDictionary, "{{", "}}");

            AppWorkflow = ServiceLocator.Instance.AppWorkflowManager;
        }

        /// <summary>
        /// ClubName, isNorm and IsUsedForClubData are not taken from the source, so they start at
        /// their defaults.
        /// </summary>
        public SessionDataSource(SessionDataSource sessionDataSource, SessionDataAggregator sessionDataAggregator) : base(sessionDataSource, sessionDataAggregator)
        {
            if (sessionDataSource == null)
            {
                Tools.Logger.LogError("DataSource was null!");
                ShotGroups = new List<ShotGroup>();
            }
            else
            {
                Session = sessionDataSource.Session;
                if (Session == null) throw new NullReferenceException("Session was null!");
                ShotGroups = sessionDataSource.ShotGroups;
                if (ShotGroups == null) throw new NullReferenceException("ShotGroups was null!");
                textInjectionInterpreter = sessionDataSource.textInjectionInterpreter;
            }
            
            AppWorkflow = ServiceLocator.Instance.AppWorkflowManager;
        }

        /// <summary>
        /// Keeps the source's session and text layer but uses the given group list and club name,
        /// so SessionName still names the source session.
        /// </summary>
        public SessionDataSource(SessionDataSource sessionDataSource, List<ShotGroup> shotGroups, string clubName,
            SessionDataAggregator sessionDataAggregator) : base(sessionDataSource, sessionDataAggregator)
        {
            if (sessionDataSource == null)
            {
                Debug.LogError("DataSource was null!");
                ShotGroups = shotGroups;
            }
            else
            {
                Session = sessionDataSource.Session;
                if (Session == null) throw new NullReferenceException("Session was null!");
                ShotGroups = shotGroups;
                ClubName = clubName;
                if (ShotGroups == null) throw new NullReferenceException("ShotGroups was null!");
                textInjectionInterpreter = sessionDataSource.textInjectionInterpreter;
            }

            AppWorkflow = ServiceLocator.Instance.AppWorkflowManager;
        }

        public static SessionDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is SessionDataSource sessionDataSource) return sessionDataSource;
            throw new InvalidCastException("Failed to cast DataSource to SessionDataSource");
        }
    }
}
