/*
 * Narrows session data to one shot group and builds its text and color keys. The text keys cover
 * the name in several lengths, the club name, the tags, a group average per parameter and the
 * active player's name. They also cover club details, which come from the signature fit state when
 * that is the current workflow state. The string layer wraps the session layer, and the color
 * layer adds ShotGroupColor over the inherited colors. Keys are built once inside one try, so a
 * failure part way logs the exception and leaves only the keys added before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Zenlanix.Reports.Modules.DataInterpreters;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using Zenlanix.Repositories;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class ShotGroupDataSource : SessionDataSource
    {
        public ShotGroup ShotGroup { get; }

        /// <summary>
        /// The source this object was built from; it is read back as SessionDataSource to reach
        /// AppWorkflow while the keys are built.
        /// </summary>
        private ModuleDataSource _moduleData;

        ColorDataInterpreter colorInjectionInterpreter;
        StringDataInterpreter textInjectionInterpreter;
        
        const string UserNotFoundText = "User Not Found";
        const string SfeClubNameKey = "SfeClubName";
        const string SfeClubLoftKey = "SfeClubLoft";
        const string SfeClubFlexKey = "SfeClubFlex";
        const string SfeGamerClubKey = "SfeGamerClub";
        const string GamerClub = "Gamer Club";

        /// <summary>
        /// _moduleData and ShotGroup are set before the dictionaries are built, because both
        /// builders read them.
        /// </summary>
        public ShotGroupDataSource(SessionDataSource sessionDataSource, ShotGroup shotGroup, SessionDataAggregator sessionDataAggregator) : base(sessionDataSource, sessionDataAggregator)
        {
            _moduleData = sessionDataSource;

            ShotGroup = shotGroup;

            Dictionary<string, string> stringDataDictionary = ConstructStringDataInjectionDictionary();
            textInjectionInterpreter = new StringDataInterpreter(base.StringDataInterpreter, stringDataDictionary, "{{", "}}");
            Dictionary<string, UnityEngine.Color> colorDataDictionary = ConstructColorDataInterpreterDictionary();
            colorInjectionInterpreter = new ColorDataInterpreter(base.ColorDataInterpreter, colorDataDictionary, "{{", "}}");
        }

        public ShotGroupDataSource(ShotGroupDataSource shotGroupDataSource, SessionDataAggregator sessionDataAggregator) : base(shotGroupDataSource, sessionDataAggregator)
        {
            if (shotGroupDataSource == null)
            {
                Debug.LogError("DataSource was null!");
                return;
            }

            _moduleData = shotGroupDataSource;

            ShotGroup = shotGroupDataSource.ShotGroup;
            if (ShotGroup == null) throw new NullReferenceException("ShotGroup was null!");

            textInjectionInterpreter = shotGroupDataSource.textInjectionInterpreter;
            colorInjectionInterpreter = shotGroupDataSource.colorInjectionInterpreter;
        }

        /// <summary>
        /// Callers reading ColorDataInterpreter get this layer, and copies made from this source
        /// take it as their base color layer.
        /// </summary>
        public override ColorDataInterpreter ColorDataInterpreter => colorInjectionInterpreter;

        /// <summary>
        /// Holds a single key, read once here, so later changes to ShotGroup.Color are not
        /// reflected.
        /// </summary>
        private Dictionary<string, UnityEngine.Color> ConstructColorDataInterpreterDictionary()
        {
            Dictionary<string, UnityEngine.Color> colorDataDictionary = new Dictionary<string, UnityEngine.Color>
            {
                {"ShotGroupColor", ShotGroup.Color},
            };

            return colorDataDictionary;
        }

        protected override StringDataInterpreter StringDataInterpreter => textInjectionInterpreter;

        private Dictionary<string, string> ConstructStringDataInjectionDictionary()
        {
            Dictionary<string, string> stringDataDictionary = new Dictionary<string, string>();
            try
            {
               
                stringDataDictionary.Add("ShotGroupName", ShotGroup.Name);
                // Caps of 7, 15 and 24 characters, with ... appended when the name is cut. The
                // 14-character name "Driver Session" stays whole in the medium and long forms,
                // while the short form becomes "Driver ...".
                string shotGroupNameShort = ShotGroup.Name.Length <= 7 ? ShotGroup.Name : ShotGroup.Name.Substring(0, 7) + "...";
                stringDataDictionary.Add("ShotGroupNameShort", shotGroupNameShort);
                string shotGroupNameMedium = ShotGroup.Name.Length <= 15 ? ShotGroup.Name : ShotGroup.Name.Substring(0, 15) + "...";
                stringDataDictionary.Add("ShotGroupNameMedium", shotGroupNameMedium);
                string shotGroupNameLong = ShotGroup.Name.Length <= 24 ? ShotGroup.Name : ShotGroup.Name.Substring(0, 24) + "...";
                stringDataDictionary.Add("ShotGroupNameLong", shotGroupNameLong);
                stringDataDictionary.Add("ShotGroupClubName", ShotGroup.ClubName);


                List<Zenlanix.Tags.Tag> tagList = ShotGroup.Tags;
                List<string> tagData = new List<string>();
                foreach (Zenlanix.Tags.Tag tag in tagList)
                {
                    tagData.Add(tag.name);
                }
                // Tags are joined by a comma, a space and a newline, so each tag after the first
                // starts a new line; with no tags the value is an empty string.
                string shotGroupTags = String.Join(", \n", tagData);
                stringDataDictionary.Add("ShotGroupTags", shotGroupTags);

                ShotGroup shotGroup = ShotGroup;
                foreach (ShotParameter shotParam in Enum.GetValues(typeof(ShotParameter)).Cast<ShotParameter>())
                {
                    // None is skipped here, unlike in the root label loop, so there is no
                    // NoneGroupAverage key.
                    if (shotParam == ShotParameter.None) continue;
                    
                    string groupAvgPostFix = $"{shotParam}GroupAverage";
                    DataInfo dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(shotGroup, shotParam, CalculationType.Average);
                    // The calculation is set to Average again before DisplayValue formats the
                    // value.
                    dataInfo.SetCalculation(CalculationType.Average);
                    string groupAverage = dataInfo.DisplayValue();
                    stringDataDictionary.Add(groupAvgPostFix, groupAverage);
                }
                
                string name = ServiceLocator.Instance.ViewDataFactory.GetFacade().GetActivePlayer().playerName;
                // Only a null name is replaced; an empty name is kept as it is.
                name ??= UserNotFoundText;
                stringDataDictionary.Add("UserName", name);


                var workflowManager = SessionDataSource.TryCast(_moduleData).AppWorkflow;

                // Position of this group in the session's list, matched with Equals, and -1 when
                // it is absent. The club list below is read at the same position, so each club
                // entry is paired with the group at that index.
                int index = ShotGroups.FindIndex(s => Equals(s, ShotGroup));

                // Club keys come from the signature fit state only when it is the current workflow
                // state; any other state gets placeholder texts.
                var stateSingature = workflowManager.GetState() as SignatureFitState; ;
                if (stateSingature != null)
                {
                    var clubDatasets = stateSingature.GetClubList();
                    
                    string SfeClubName = clubDatasets[index].clubName;
                    string SfeClubLoft = clubDatasets[index].clubLoft;
                    string SfeClubFlex = clubDatasets[index].shaftFlex.ToString();
                    bool SfeIsGamerClub = clubDatasets[index].isGamerClub;
                    stringDataDictionary.Add(SfeClubNameKey, SfeClubName);
                    stringDataDictionary.Add(SfeClubLoftKey, SfeClubLoft);
                    stringDataDictionary.Add(SfeClubFlexKey, SfeClubFlex);
                    // For a gamer club, the Gamer Club text is used only when no brand sprite is
                    // found for the club's brand. Otherwise, and for clubs that are not gamer
                    // clubs, the key holds an empty string.
                    if (SfeIsGamerClub)
                    {
                        var spriteController = new PFESpriteController();
                        if (spriteController.GetBrandSprite(clubDatasets[index].clubBrand) == null)
                        {
                            stringDataDictionary.Add(SfeGamerClubKey, GamerClub);
                        }
                        else
                        {
                            stringDataDictionary.Add(SfeGamerClubKey, "");
                        }
                    }
                    else
                    {
                        stringDataDictionary.Add(SfeGamerClubKey, "");
                    }
                }
                else
                {
                    // The placeholders keep every Sfe key present, with "Loft: " and "Flex: " left
                    // without values and the gamer text set.
                    string clubNotFound = "Club Name Not Found";
                    string clubLoftNotFound = "Loft: ";
                    string clubFlexNotFound = "Flex: ";
                    stringDataDictionary.Add(SfeClubNameKey, clubNotFound);
                    stringDataDictionary.Add(SfeClubLoftKey, clubLoftNotFound);
                    stringDataDictionary.Add(SfeClubFlexKey, clubFlexNotFound);
                    stringDataDictionary.Add(SfeGamerClubKey, GamerClub);
                }
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }
            return stringDataDictionary;
        }

        /// <summary>
        /// Throws InvalidCastException rather than returning null.
        /// </summary>
        public static ShotGroupDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is ShotGroupDataSource shotGroupDataSource) return shotGroupDataSource;
            throw new InvalidCastException("Failed to cast DataSource to ShotGroupDataSource");
        }
    }
}
