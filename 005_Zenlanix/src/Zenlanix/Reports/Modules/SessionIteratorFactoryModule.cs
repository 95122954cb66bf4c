/*
 * Expands a report data source into an ordered list of cloned modules, each paired with a data
 * source narrowed to one session, one club group within a session, or one shot group. The
 * subscription level decides which section lists are used: isometric sections replace flight
 * sections at silver or better, and club sections are added at gold or better. For each session
 * the output runs in this order: session initializers, every chosen session section for each club
 * group, the shot group initializers once, then the chosen shot group sections for every shot
 * group. A page break is dropped at the very start of the session sections and at the end of the
 * whole list.
 */
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.PLM.Subscription;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Reports.Modules.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "SessionIteratorFactoryModule-", menuName = "Zenlanix/Reports/Modules/SessionIteratorFactoryModule")]
    public class SessionIteratorFactoryModule : FactoryModule
    {
        [SerializeField] List<Module> sessionInitializers;

        /// <summary>
        /// Used for each club group unless the isometric subscription check passes, in which case
        /// sessionIsoSection is used instead.
        /// </summary>
        [SerializeField] List<Module> sessionFlightSection;
        [SerializeField] List<Module> sessionIsoSection;
        /// <summary>
        /// Added after the flight or isometric section only when the club subscription check
        /// passes.
        /// </summary>
        [SerializeField] List<Module> sessionClubSection;

        /// <summary>
        /// Cloned once per session and paired with the data source of that session's first shot
        /// group.
        /// </summary>
        [SerializeField] List<Module> shotGroupInitializers;

        [SerializeField] List<Module> shotGroupFlightSection;
        [SerializeField] List<Module> shotGroupIsoSection;
        [SerializeField] List<Module> shotGroupClubSection;

        /// <summary>
        /// The first two are the keys IsWithinSubscription understands; DriverName is also matched
        /// against club names when grouping shot groups.
        /// </summary>
        private const string IsometricSubscription = "Isometric";
        private const string ClubSubscription = "Club";
        private const string DriverName = "Driver";

        public override List<(Module, DataSource)> GetModuleDataSourceTuples(DataSource dataSource)
        {
            bool addIsoSections = IsWithinSubscription(IsometricSubscription);
            bool addClubSections = IsWithinSubscription(ClubSubscription);

            List<List<Module>> sessionSectionsToAdd = new List<List<Module>>();
            List<List<Module>> shotGroupSectionsToAdd = new List<List<Module>>();

            List<Module> sessionSection = addIsoSections ? sessionIsoSection : sessionFlightSection;
            List<Module> shotGroupSection = addIsoSections ? shotGroupIsoSection : shotGroupFlightSection;

            sessionSectionsToAdd.Add(sessionSection);
            shotGroupSectionsToAdd.Add(shotGroupSection);

            if (addClubSections)
            {
                sessionSectionsToAdd.Add(sessionClubSection);
                shotGroupSectionsToAdd.Add(shotGroupClubSection);
            }

            ModuleDataSource moduleDataSource = ModuleDataSource.TryCast(dataSource);
            
            List<(Module, DataSource)> moduleDataSourceTuples = new List<(Module, DataSource)>();
            int sessionIndex = 0;

            // Each session entry gets its own SessionDataSource built from the report-wide source,
            // and every other data source for that session is derived from it.
            foreach (DataSource.SessionShotGroupData sessionShotGroupData in moduleDataSource.SessionToShotGroupData)
            {
                SessionDataSource dupedDataSourceSession = new SessionDataSource(
                    moduleDataSource,
                    sessionShotGroupData.session,
                    sessionShotGroupData.shotGroupList,
                    moduleDataSource.sessionDataAggregator);
                    
                foreach (var factoryModule in sessionInitializers)
                {
                    // Object.Instantiate makes a separate instance for each use, so a module that
                    // stores state while rendering, as BrandImageModule does, does not share that
                    // state between tuples.
                    var moduleClone = Object.Instantiate(factoryModule);
                    moduleDataSourceTuples.Add((moduleClone, dupedDataSourceSession));
                }

                // Counts session-section modules across all club groups of this session; together
                // with sessionIndex it picks out the first such module in the report.
                int sessionSectionIndex = 0;

                // Entries come from GetShotGroupsForEachClubType, so every list has at least one
                // item and Value[0] below always exists; a group counts as a driver when its first
                // shot group's ClubName contains DriverName.
                List<KeyValuePair<Club.ClubTypes, List<ShotGroup>>> clubTypeShotGroups = GetShotGroupsForEachClubType(dupedDataSourceSession).ToList();

                // Driver groups go to the front, keeping their relative order
                List<KeyValuePair<Club.ClubTypes, List<ShotGroup>>> driverShotGroups = clubTypeShotGroups
                    .FindAll(x => x.Value[0].ClubName.Contains(DriverName))
                    .ToList();
                // Reversing first lets the insert-at-front loop keep the original order: groups
                // [A, D1, B, D2] give reversed drivers [D2, D1], then [D2, A, D1, B], then [D1,
                // D2, A, B].
                driverShotGroups.Reverse();

                foreach (KeyValuePair<Club.ClubTypes, List<ShotGroup>> driverShotGroup in driverShotGroups)
                {
                    int driverIndex = clubTypeShotGroups.IndexOf(driverShotGroup);
                    clubTypeShotGroups.RemoveAt(driverIndex);
                    clubTypeShotGroups.Insert(0, driverShotGroup);
                }

                foreach (KeyValuePair<Club.ClubTypes, List<ShotGroup>> clubTypeShotGroup in clubTypeShotGroups)
                {
                    // Narrows the session source to one club group's shot groups and labels it
                    // with the first group's club name.
                    SessionDataSource clubDataSourceSession = new SessionDataSource(
                        dupedDataSourceSession,
                        clubTypeShotGroup.Value,
                        clubTypeShotGroup.Value[0]?.ClubName,
                        moduleDataSource.sessionDataAggregator);

                    //Then send off session sections
                    foreach (List<Module> sessionSectionToClone in sessionSectionsToAdd)
                    {
                        foreach (Module moduleToClone in sessionSectionToClone)
                        {
                            //Check here if it's the first session section module, the first page break to add
                            if (sessionIndex == 0 && sessionSectionIndex == 0 && moduleToClone is PageBreakModule)
                            {
                                sessionSectionIndex++;
                                continue;
                            }
                            
                            Module moduleClone = Object.Instantiate(moduleToClone);
                            moduleDataSourceTuples.Add((moduleClone, clubDataSourceSession));
                            sessionSectionIndex++;
                        }
                    }
                }

                // Reset for each session, so each session gets its own run of shot group
                // initializers.
                bool sentInitializerModules = false;

                //Then all shotGroup modules
                foreach (ShotGroup shotGroup in sessionShotGroupData.shotGroupList)
                {
                    //Send DataSource to initialize
                    ShotGroupDataSource dupedDataSourceShotGroup = new ShotGroupDataSource(dupedDataSourceSession, shotGroup, dupedDataSourceSession.sessionDataAggregator);
                    // Initializers are paired with the first shot group's data source; a session
                    // with no shot groups emits none.
                    if (!sentInitializerModules)
                    {
                        foreach (var modules in shotGroupInitializers)
                        {
                            var moduleClone = Object.Instantiate(modules);
                            moduleDataSourceTuples.Add((moduleClone, dupedDataSourceShotGroup));
                        }

                        sentInitializerModules = true;
                    }

                    foreach (List<Module> shotGroupSectionToClone in shotGroupSectionsToAdd)
                    {
                        foreach (Module moduleToClone in shotGroupSectionToClone)
                        {
                            Module moduleClone = Object.Instantiate(moduleToClone);
                            moduleDataSourceTuples.Add((moduleClone, dupedDataSourceShotGroup));
                        }
                    }
                }

                sessionIndex++;
            }

            if (moduleDataSourceTuples.Count > 0)
            {
                // Only a single trailing PageBreakModule is removed; an empty list is left as is.
                if (moduleDataSourceTuples[moduleDataSourceTuples.Count-1].Item1 is PageBreakModule)
                {
                    moduleDataSourceTuples.RemoveAt(moduleDataSourceTuples.Count-1);
                }
            }

            return moduleDataSourceTuples;
        }

        /// <summary>
        /// Groups a session's shot groups by club type in the fixed order below, leaving out any
        /// group whose ClubName is exactly DriverName or whose Name starts with "2w". Those groups
        /// are collected separately as drivers. Only types with at least one shot group get an
        /// entry.
        /// </summary>
        private Dictionary<Club.ClubTypes, List<ShotGroup>> GetShotGroupsForEachClubType(SessionDataSource dataSource)
        {
            Dictionary<Club.ClubTypes, List<ShotGroup>> tempDictionary = new Dictionary<Club.ClubTypes, List<ShotGroup>>();

            Club.ClubTypes[] clubTypes = new Club.ClubTypes[]
            {
                Club.ClubTypes.Driver,
                Club.ClubTypes.Fairway,
                Club.ClubTypes.Hybrid,
                Club.ClubTypes.Iron,
                Club.ClubTypes.Putter,
                Club.ClubTypes.Wedge,
            };

            foreach (Club.ClubTypes clubType in clubTypes)
            {
                // The comparison uses the stored int of ClubType; a shot group with no Club
                // matches no type.
                List<ShotGroup> shotGroupList = dataSource.AllShotGroups
                    ?.ToList()
                    ?.FindAll(x => x.Club?.ClubType == (int)clubType && x.ClubName != DriverName && (x.Name == null || x.Name.Length < 2 || x.Name[0] != '2' || x.Name[1] != 'w'));
                    
                if (shotGroupList != null && shotGroupList.Count > 0)
                {
                    tempDictionary.Add(clubType, shotGroupList);
                }
            }

            //Got to do Woods separately, some are registered as drivers some aren't, so splting the difference
            List<ShotGroup> driverList = dataSource.AllShotGroups.ToList().FindAll(x => x.ClubName == DriverName || (x.Name != null && x.Name.Length >= 2 && x.Name[0] == '2' && x.Name[1] == 'w'));
            if (driverList.Count > 0)
            {
                if (!tempDictionary.ContainsKey(Club.ClubTypes.Driver))
                {
                    tempDictionary.Add(Club.ClubTypes.Driver, driverList);   
                }
            }

            return tempDictionary;
        }

        /// <summary>
        /// Isometric needs silver or better and Club needs gold or better; any other key returns
        /// false. Both tiers are queried on every call.
        /// </summary>
        private bool IsWithinSubscription(string viewType)
        {
            var subscriptionManager = ServiceLocator.Instance.SubscriptionManager;
            var isSilverOrBetter = subscriptionManager.IsSilverOrBetter();
            var isGoldOrBetter = subscriptionManager.IsGoldOrBetter();
            bool canVisit = false;
            switch (viewType)
            {
                case IsometricSubscription:
                    if (isSilverOrBetter)
                    {
                        canVisit = true;
                    }
                    break;
                case ClubSubscription:
                    if (isGoldOrBetter)
                    {
                        canVisit = true;
                    }
                    break;
            }
            return canVisit;
        }
    }
}
