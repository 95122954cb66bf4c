/*
 * Holds the shared data that report modules read, and turns template text with {{ and }} markers
 * into filled-in text. The main constructor groups the comparison shot groups by session. It then
 * derives the session list and a flat, session-ordered list of all groups. Last, it builds a
 * string interpreter from player, notes, preparer, date and shot-parameter labels, plus an empty
 * color interpreter. The copy constructor, which every subclass constructor chains to, shares all
 * of this by reference instead of rebuilding it. The session, shot group, shot and parameter
 * subclasses each wrap the inherited interpreter and override StringDataInterpreter, so
 * GetDataInjectedString uses the most specific layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Reports.Modules.DataInterpreters;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Repositories;
using Zenlanix.UnitDisplay;
using Zenlanix.Reports.Components;
using Zenlanix.Tools;
using Zenlanix.DataStructures.Shot;
using SelmeDex;
using Zenject;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class DataSource
    {
        /// <summary>
        /// Also assigned directly by both constructors from their argument.
        /// </summary>
        [Inject] public SessionDataAggregator sessionDataAggregator;

        // Template Data

        private BrandImageData _currentBrandImage;
        /// <summary>
        /// Base color layer; it starts with no entries in the main constructor, and
        /// ShotGroupDataSource adds its color key on top of it.
        /// </summary>
        private readonly ColorDataInterpreter _colorDataInterpreter;

        // Session Data
        private FsxLivePlayer<PerformanceSession, PerformanceShot> _player;
        /// <summary>
        /// Unique sessions in the order each first appears among the comparison shot groups, index
        /// for index with SessionToShotGroupData.
        /// </summary>
        private PerformanceSession[] _sessions;
        /// <summary>
        /// Every shot group, flattened session by session, so the order can differ from the input:
        /// groups g1 (session A), g2 (B), g3 (A) become g1, g3, g2.
        /// </summary>
        private ShotGroup[] _allShotGroups;

        // Header Data
        private List<HeaderInformation> _headerInformation = new List<HeaderInformation>();

        /// <summary>
        /// The copy constructor copies this reference, so copies point at the same marker object.
        /// </summary>
        public HeaderInformation CurrentHeaderMarker = null;

        // Special data types
        public SessionShotGroupData[] SessionToShotGroupData;
        /// <summary>
        /// A get-only auto property, so only DataSource constructors can set its backing field.
        /// Subclasses override it to return their own wrapping layer, and read
        /// base.StringDataInterpreter to reach the layer below.
        /// </summary>
        protected virtual StringDataInterpreter StringDataInterpreter { get; }

        public BrandImageData CurrentBrandImage
        {
            get => _currentBrandImage;
            private set => _currentBrandImage = value;
        }

        public virtual ColorDataInterpreter ColorDataInterpreter => _colorDataInterpreter;
        /// <summary>
        /// Exposes the list itself, so items added through one object appear in every copy made
        /// from it.
        /// </summary>
        public List<HeaderInformation> HeaderInformation
        {
            get => _headerInformation;
            private set => _headerInformation = value;
        }
        public PerformanceSession[] Sessions
        {
            get => _sessions;
            private set => _sessions = value;
        }

        public ShotGroup[] AllShotGroups
        {
            get => _allShotGroups;
            private set => _allShotGroups = value;
        }


        /// <summary>
        /// One session with the groups that belong to it, kept in input order; entries are built by
        /// AddShotGroup.
        /// </summary>
        public class SessionShotGroupData
        {
            public PerformanceSession session;
            public List<ShotGroup> shotGroupList = new List<ShotGroup>();

            public SessionShotGroupData(PerformanceSession session)
            {
                this.session = session;
            }
        }

        /// <summary>
        /// Brand sprite plus the size it is given, stored exactly as passed.
        /// </summary>
        public class BrandImageData
        {
            public Sprite sprite;
            public Vector2 dimension;

            public BrandImageData(Sprite sprite, Vector2 dimension)
            {
                this.sprite = sprite;
                this.dimension = dimension;
            }
        }

        public DataSource(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, FsxLivePlayer<PerformanceSession, PerformanceShot> player, Sprite sprite, Vector2 dimension, SessionDataAggregator sessionDataAggregator)
        {

            this.sessionDataAggregator = sessionDataAggregator;
            //////////////////// Session Data
            SessionToShotGroupData = new SessionShotGroupData[0];
            // AddShotGroup searches every entry for a matching session, so each session gets one
            // entry. With sessions A, B, A the result is [A:{1,3}, B:{2}]; with B, A, A it is
            // [B:{1}, A:{2,3}].
            for (int i = 0; i < shotGroupsForComparison.ShotGroups.Count; i++)
            {
                AddShotGroup(shotGroupsForComparison.ShotGroups[i]);
            }

            // Sessions mirror the grouping entries, so their order is the order of first
            // appearance.
            _sessions = new PerformanceSession[SessionToShotGroupData.Length];
            for (int i = 0; i < _sessions.Length; i++)
            {
                _sessions[i] = SessionToShotGroupData[i].session;
            }

            // The flat array is sized to the total group count first, then filled with one running
            // index across all sessions.
            _allShotGroups = new ShotGroup[SessionToShotGroupData.Sum(x => x.shotGroupList.Count)];
            int groupIterator = 0;
            for (int i = 0; i < SessionToShotGroupData.Length; i++)
            {
                var sessionShotGroupData = SessionToShotGroupData[i];
                for (int j = 0; j < sessionShotGroupData.shotGroupList.Count; j++)
                {
                    _allShotGroups[groupIterator++] = sessionShotGroupData.shotGroupList[j];
                }
            }

            _player = player;
            // The player is checked after grouping but before the string dictionary is built,
            // because that dictionary reads player fields.
            if (_player == null) throw new System.ArgumentNullException("_player is null!");
            // Root layer: nothing below it, keys from ConstructStringDataInjectionDictionary,
            // markers delimited by {{ and }}. Its values are a snapshot taken at this point.
            StringDataInterpreter = new StringDataInterpreter(null,
                ConstructStringDataInjectionDictionary(), "{{", "}}");
            _colorDataInterpreter = new ColorDataInterpreter(null,
                new System.Collections.Generic.Dictionary<string, UnityEngine.Color>(), "{{", "}}");
            _headerInformation = new List<HeaderInformation>();
            _currentBrandImage = new BrandImageData(sprite, dimension);
        }

        /// <summary>
        /// Copy constructor that every subclass constructor chains to. It copies references, so the
        /// arrays, header list, brand image and interpreters are shared with the source, and
        /// changes to their contents through either object are seen by both. A null source throws
        /// ArgumentNullException; a source with null groups, sessions or player throws
        /// NullReferenceException.
        /// </summary>
        public DataSource(DataSource dataSource, SessionDataAggregator sessionDataAggregator)
        {
            if (dataSource == null) throw new System.ArgumentNullException("dataSource is null!");
            this.sessionDataAggregator = sessionDataAggregator;
            SessionToShotGroupData = dataSource.SessionToShotGroupData;
            if (SessionToShotGroupData == null) throw new System.NullReferenceException("SessionToShotGroupData was null!");
            _sessions = dataSource._sessions;
            if (_sessions == null) throw new System.NullReferenceException("_sessions was null!");
            _allShotGroups = dataSource._allShotGroups;
            if (_allShotGroups == null) throw new System.NullReferenceException("_allShotGroups was null!");


            _player = dataSource._player;
            if (_player == null) throw new System.NullReferenceException("Player was null!");


            _headerInformation = dataSource.HeaderInformation;
            CurrentHeaderMarker = dataSource.CurrentHeaderMarker;

            _currentBrandImage = dataSource.CurrentBrandImage;

            // Reads the source's virtual property, so a subclass source hands over its most
            // specific layer, which becomes the base layer of the new object.
            StringDataInterpreter = dataSource.StringDataInterpreter;
            _colorDataInterpreter = dataSource.ColorDataInterpreter;
        }

        /// <summary>
        /// Injects text with data as defined by the provided string.
        /// </summary>
        public string GetDataInjectedString(string inputString, string errorString = "[INJECTION ERROR]")
        {
            // Any exception from the interpreter is logged and replaced by errorString, so callers
            // always get a string back.
            try
            {
                return StringDataInterpreter.TryDataInjectionToString(inputString);
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
                return errorString;
            }
        }


        /// <summary>
        /// Builds the root key table once. Each player value is read inside its own try, so an
        /// exception while reading (for example through a null Info) stores NONE for that key only.
        /// A null value itself is stored as it is.
        /// </summary>
        private Dictionary<string, string> ConstructStringDataInjectionDictionary()
        {
            Dictionary<string, string> stringDataDictionary = new Dictionary<string, string>();
            string emptyValue = "NONE";

            try
            {
                stringDataDictionary.Add("PlayerName", _player.playerName);
            }
            catch
            {
                stringDataDictionary.Add("PlayerName", emptyValue);
            }

            try
            {
                stringDataDictionary.Add("PlayerFirstName", _player.Info.FirstName);
            }
            catch
            {
                stringDataDictionary.Add("PlayerFirstName", emptyValue);
            }

            try
            {
                stringDataDictionary.Add("PlayerLastName", _player.Info.LastName);
            }
            catch
            {
                stringDataDictionary.Add("PlayerLastName", emptyValue);
            }

            try
            {
           
                // Notes come from a static value on the warning popup as it stands when this runs.
                stringDataDictionary.Add("SessionNotes", ReportWarningPopupComponent.CurrentText);
            }
            catch
            {
                stringDataDictionary.Add("SessionNotes", emptyValue);
            }

            try
            {
                string fullName = PlayerPrefs.GetString(PlayerPrefsKeys.FullNameKey);
                // Without a saved full name, the key holds a single space rather than being
                // absent. With full name X and player names F and L, the value is "Prepared by X
                // for F L".
                if (string.IsNullOrEmpty(fullName))
                {
                    stringDataDictionary.Add("PreparedBy", " ");
                }
                else
                {
                    string firstName = _player.Info.FirstName;
                    string lastName = _player.Info.LastName;
                    string preparedBy = $"Prepared by {fullName} for {firstName} {lastName}";
                    stringDataDictionary.Add("PreparedBy", preparedBy);
                }
            }
            catch
            {
                stringDataDictionary.Add("PreparedBy", " ");
            }

            // Month name, two-digit day and four-digit year, formatted with the current culture.
            string date = DateTime.Now.ToString("MMMM dd, yyyy");
            stringDataDictionary.Add("Date", date);

            // For each ShotParameter value, including any None member, adds {param}Name with the
            // upper-cased display name and {param}Unit with its unit. These lookups are outside
            // any try, so a failure here makes the constructor throw.
            foreach (ShotParameter shotParam in Enum.GetValues(typeof(ShotParameter)).Cast<ShotParameter>())
            {
                // Adding the name of the shot parameter (ex. "Attack Angle")
                string nameId = $"{shotParam}Name";
                string name = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParam).Name.ToUpper();
                stringDataDictionary.Add(nameId, name);

                // Adding the unit of the shot parameter (ex. "(deg)")
                string unitId = $"{shotParam}Unit";
                string unit = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParam).Unit;
                stringDataDictionary.Add(unitId, unit);
            }

            return stringDataDictionary;
        }

        /// <summary>
        /// Appends the group to the entry whose session matches by ==, or else adds a new last
        /// entry. Each new session grows the array by one through a full copy.
        /// </summary>
        private void AddShotGroup(ShotGroup shotGroup)
        {
            PerformanceSession session = shotGroup.Session;
            int index = -1;
            for (int i = 0; i < SessionToShotGroupData.Length; i++)
            {
                var sessionToShot = SessionToShotGroupData[i];
                if (session == sessionToShot.session)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                SessionToShotGroupData[index].shotGroupList.Add(shotGroup);
                return;
            }
            SessionShotGroupData newSessionShotGroupData = new SessionShotGroupData(session);
            newSessionShotGroupData.shotGroupList.Add(shotGroup);
            SessionShotGroupData[] tempSessionToShot = SessionToShotGroupData;
            SessionToShotGroupData = new SessionShotGroupData[tempSessionToShot.Length + 1];
            for (int i = 0; i < SessionToShotGroupData.Length; i++)
            {
                if (i == SessionToShotGroupData.Length - 1)
                {
                    SessionToShotGroupData[i] = newSessionShotGroupData;
                    continue;
                }
                SessionToShotGroupData[i] = tempSessionToShot[i];
            }
        }

        /// <summary>
        /// Compares only with the first entry, so a matching session at a later position is not
        /// found. Sessions A, B, B give [A:{1}, B:{2}, B:{3}], where AddShotGroup gives [A:{1},
        /// B:{2,3}].
        /// </summary>
        private void AddShotGroupToSingleSession(ShotGroup shotGroup)
        {
            PerformanceSession session = shotGroup.Session;
            // The Length and null checks keep index 0 from being read on an empty array or an
            // unset slot.
            if (SessionToShotGroupData.Length != 0 && SessionToShotGroupData[0] != null && session == SessionToShotGroupData[0].session)
            {
                SessionToShotGroupData[0].shotGroupList.Add(shotGroup);
                return;
            }


            SessionShotGroupData newSessionShotGroupData = new SessionShotGroupData(session);
            newSessionShotGroupData.shotGroupList.Add(shotGroup);
            SessionShotGroupData[] tempSessionToShot = SessionToShotGroupData;
            SessionToShotGroupData = new SessionShotGroupData[tempSessionToShot.Length + 1];
            for (int i = 0; i < SessionToShotGroupData.Length; i++)
            {
                if (i == SessionToShotGroupData.Length - 1)
                {
                    SessionToShotGroupData[i] = newSessionShotGroupData;
                    continue;
                }
                SessionToShotGroupData[i] = tempSessionToShot[i];
            }
        }

    }
}
