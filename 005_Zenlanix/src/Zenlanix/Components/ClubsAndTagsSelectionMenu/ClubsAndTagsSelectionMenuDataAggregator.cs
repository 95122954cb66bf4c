/*
 * Collects what a user picks in a club-and-tag selection menu (tags, colour, club and a
 * ball-normalization pair) and turns those picks into a new or updated ShotGroup. The constructor
 * subscribes to events from the tags panel, the menu controller, the balls panel and, through the
 * injection coordinator, the colour selector. Each handler updates private fields and republishes
 * state through BehaviorSubjects that views subscribe to. The tag list is rebuilt from the tag
 * library by MakeFiltration, which applies the search, starred and sort flags.
 * HandleAnalyticLogging compares the picks with the cached group's stored values, so it only sees
 * changes if it runs before GetUpdatedShotGroup copies the picks into that group.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System.Linq;
using Zenlanix.Tags;
using Zenlanix.DataStructures.Club;
using Club = Zenlanix.DataStructures.Club.Club;
using Zenlanix.Extensions;
using Zenlanix.Tools.ColorSelector;
using Zenlanix.Tools;
using Zenlanix.Base;
using System;
using Zenlanix.Components.TargetPractice;
using Zenlanix.BallNormalization;
using Zenlanix.Repositories;
using System.Globalization;
using DataSystem;
using AOT;
using System.Threading.Tasks;
using Zenject;
using Zenlanix.Utilities;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
	/// <summary>
	/// Acts as the data side of the menu: it holds the user's picks between the moment the menu
	/// opens and the moment a shot group is built or updated, and it implements the handler
	/// interfaces that the menu's panels depend on.
	/// </summary>
	public class ClubsAndTagsSelectionMenuDataAggregator : DataAggregatorBase, IShotGroupColorChangeActionHandler, ITagsListUpdateActionHandler, ISelectedTagsUpdateActionHandler, IShotGroupBallNormalizationChangeActionHandler
	{
		/// <summary>
		/// Supplies group colours by index; GetGroupColor decides which index to pass.
		/// </summary>
		[Inject] private ShotGroupColorRotator _shotGroupColorRotator;
		[Inject] private SegmentAnalytics.AnalyticsCoordinator _analyticsCoordinator;

		/// <summary>
		/// The group being edited. When it is null, the menu is building a new group, and colour
		/// cancel and target creation fall back to a rotator colour.
		/// </summary>
		private ShotGroup _shotGroupCache;
		private PerformanceShot _shotCache;
        private Color _selectedColor;
        /// <summary>
        /// Set to true only by SetSelectedColor and reset by SetShotGroupCache, so
        /// GetUpdatedShotGroup applies _selectedColor only if the colour selector reported a colour
        /// after the cache was set.
        /// </summary>
        private bool _isColorSelected;
        /// <summary>
        /// Holds every subscription made in the constructor and in Injection; Cleanup disposes them
        /// together.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();
		private Club _selectedClub;

		/// <summary>
		/// BehaviorSubjects replay their latest value to each new subscriber, so views that
		/// subscribe late still receive the current state. Here that starting value is red.
		/// </summary>
		private BehaviorSubject<Color> _onShotGroupColorChangedSubject = new BehaviorSubject<Color>(Color.red);
        /// <summary>
        /// Starts as null, so a subscriber that attaches before the first filtration receives null
        /// first.
        /// </summary>
        private BehaviorSubject<FiltrationModel> _onUpdateTagsSubject = new BehaviorSubject<FiltrationModel>(null);
        private BehaviorSubject<NormalizationUpdateData> _onUpdateShotNormalizationDataSubject = new BehaviorSubject<NormalizationUpdateData>(null);
        private BehaviorSubject<List<Tag>> _onUpdateSelectedTagsSubject = new BehaviorSubject<List<Tag>>(null);
        /// <summary>
        /// Unlike the other normalization subjects, this one starts with an empty model rather than
        /// null.
        /// </summary>
        private BehaviorSubject<NormalizationDataModel> _onShotGroupBallNormalizationChangedSubject = new BehaviorSubject<NormalizationDataModel>(new NormalizationDataModel());
        private BehaviorSubject<NormalizationDataModel> _onUpdateBallsSubject = new BehaviorSubject<NormalizationDataModel>(null);

        /// <summary>
        /// Filter flags that MakeFiltration reads on every refresh. Each one is updated by its own
        /// tags-panel handler.
        /// </summary>
        private bool _isStarred = false;
        private bool _isAlphabetic = false;
        private bool _isMostUsed = false;
        private string _searchString;

        private TagGroup _selectedTagGroup;
        private TagLibrary _tagLibrary;

		/// <summary>
		/// Changed only through MarkShotGroupDataAsDirty. SetShotGroupCache resets it to false.
		/// </summary>
		private bool _isShotGroupDataDirty;

		/// <summary>
		/// Replaced with a new list in SetShotGroupCache and ClearTags, but changed in place by
		/// OnSelectTagHandler. Any group whose Tags was assigned this list sees those in-place
		/// changes.
		/// </summary>
		private List<Tag> _selectedTags = new List<Tag>();
		/// <summary>
		/// Tabs registered through OnCreateTagGroup. Entries are added and never removed here.
		/// </summary>
		private List<TabItemController> _tabs = new List<TabItemController>();
        private DataSystemFacade _dataSystemFacade;
        private IGenericSessionDataSource _dataSource;
        private ShotGroup _currentShotGroup;
        /// <summary>
        /// The pending normalization pair. A ball id of -1 makes HandleAnalyticLogging report the
        /// ball group instead, and a group id of -1 makes CreateNewShotGroup clear all four values
        /// to -1.
        /// </summary>
        private NormalizationDataModel _selectedNormalizationData;
        private const string DefaultClubName = "Dr";
        private bool _isEditing;
        private const string TargetPracticeTabName = "TargetPractice";

        /// <summary>
        /// Dereferences _selectedClub, so SetSelectedClub must have been called with a non-null
        /// club before this property is read.
        /// </summary>
        public string GetSelectedClubName => _selectedClub.ClubName;

        public IObservable<Color> OnShotGroupColorChangeObservable => _onShotGroupColorChangedSubject.AsObservable();

        public IObservable<NormalizationUpdateData> OnUpdateShotNormalizationDataSubject => _onUpdateShotNormalizationDataSubject.AsObservable();

		public IObservable<FiltrationModel> OnUpdateTagsTreeChangedObservable => _onUpdateTagsSubject.AsObservable();

        public IObservable<List<Tag>> OnUpdateSelectedTagsObservable => _onUpdateSelectedTagsSubject.AsObservable();

        public IObservable<NormalizationDataModel> OnShotGroupBallNormalizationChangeObservable => _onShotGroupBallNormalizationChangedSubject.AsObservable();

        public IObservable<NormalizationDataModel> OnUpdateBallsObservable => _onUpdateBallsSubject.AsObservable();

        /// <summary>
        /// Wires the menu's inputs to this aggregator. Colour-selector sources are delivered later
        /// to Injection, and tag-panel, menu and balls-panel events are routed to the private
        /// handlers below.
        /// </summary>
        public ClubsAndTagsSelectionMenuDataAggregator(InjectionCoordinator _injectionCoordinator, TagsPanelController tagsPanelController, ClubsAndTagsSelectionMenuController clubsAndTagsSelectionMenuController, DataSystemFacade dataSystemFacade, IGenericSessionDataSource dataSource, OnNormalizationDataChanged ballsPanelController)
		{
			_injectionCoordinator.Inject<IColorSelectorImageDataSource, IColorSelectorButtonsActionHandler>(Injection);
			tagsPanelController.OnStarredValueChangeObservable.Subscribe(OnStarredValueChanged).AddTo(_disposables);
            tagsPanelController.OnMostUsedValueChangeObservable.Subscribe(OnMostUsedValueChanged).AddTo(_disposables);
            tagsPanelController.OnAlphabeticValueChangeObservable.Subscribe(OnAlphabeticValueChanged).AddTo(_disposables);
            tagsPanelController.OnInputSearchValueChangeObservable.Subscribe(OnSearchStringChanged).AddTo(_disposables);
            tagsPanelController.OnCreateTagObservable.Subscribe(OnCreateTagHandler).AddTo(_disposables);
			tagsPanelController.OnCreateTagGroupChangeObservable.Subscribe(OnCreateTagGroup).AddTo(_disposables);
            tagsPanelController.OnSelectTagObservable.Subscribe(OnSelectTagHandler).AddTo(_disposables);
            tagsPanelController.OnSetFavoriteTagObservable.Subscribe(OnSetFavoriteTagHandler).AddTo(_disposables);
			// Removal of a chip goes through the same handler as tag selection, so the
			// TagSelection's IsSelected flag decides whether the tag is added or removed.
			clubsAndTagsSelectionMenuController.OnRemoveSelectedTagObservable.Subscribe(OnSelectTagHandler).AddTo(_disposables);
            ballsPanelController.OnNormalizationDataChangeObservable.Subscribe(SetNormalizationData).AddTo(_disposables);

            // The library is taken from TagManager.CurrentLibrary and initialized here, before any
            // handler can call MakeFiltration on it.
            _tagLibrary = TagManager.CurrentLibrary;
            _tagLibrary.Initialize();

            _dataSystemFacade = dataSystemFacade;
            _dataSource = dataSource;

		}

        /// <summary>
        /// Prepares the menu for one group. A non-null group loads its tags and normalization ids,
        /// and null starts an empty selection for a new group.
        /// </summary>
        public void SetShotGroupCache(ShotGroup shotGroup, bool isEditingShotGroup)
        {
            _isEditing = isEditingShotGroup;
            // Clears any colour picked in an earlier session, so GetUpdatedShotGroup keeps the
            // group's own colour unless a new one is chosen.
            _isColorSelected = false;
			_shotGroupCache = shotGroup;
			if (_shotGroupCache != null)
            {
				_selectedTags = new List<Tag>();
                // Checks the data source's active group, not the group passed in. When that active
                // group is in target mode, the selection starts empty instead of preloading the
                // group's tags.
                if (!_dataSource.GetActiveShotGroup().IsTargetMode)
                {
                    _selectedTags.AddRange(_shotGroupCache.Tags);
                }

                // The ".Value" reads on the two group ids throw InvalidOperationException if
                // either nullable id has no value, so an edited group must carry both ids.
                _selectedNormalizationData = new NormalizationDataModel
                {
                    selectedCurrentBallId = shotGroup.CurrentBallId,
                    selectedNormalizeToBallId = shotGroup.NormalizeToBallId,
                    selectedCurrentBallGroupId = shotGroup.CurrentBallGroupId.Value,
                    selectedNormalizeToBallGroupId = shotGroup.NormalizeToBallGroupId.Value
                };

                // Publishes the loaded selection so the tag chips and the balls panel show the
                // group's current state.
                _onUpdateSelectedTagsSubject?.OnNext(_selectedTags);
                _onUpdateBallsSubject?.OnNext(_selectedNormalizationData);
            }
            else
            {
                 _selectedNormalizationData = new NormalizationDataModel();
            }
            // Runs for both branches, so the balls panel also receives the empty model when a new
            // group is being started.
            _onUpdateBallsSubject?.OnNext(_selectedNormalizationData);
            MarkShotGroupDataAsDirty(false);
		}

        /// <summary>
        /// Copies the fields into a fresh model, so later in-place changes (CreateNewShotGroup
        /// resets fields to -1) do not alter the caller's object.
        /// </summary>
        public void SetNormalizationData(NormalizationDataModel normalizationData)
        {
            _selectedNormalizationData = new NormalizationDataModel
            {
                selectedCurrentBallId = normalizationData.selectedCurrentBallId,
                selectedNormalizeToBallId = normalizationData.selectedNormalizeToBallId,
                selectedCurrentBallGroupId = normalizationData.selectedCurrentBallGroupId,
                selectedNormalizeToBallGroupId = normalizationData.selectedNormalizeToBallGroupId
            };
        }

        public bool IsShotGroupDataDirty() => _isShotGroupDataDirty;

        public void CleanupBallNormalization()
        {
            _selectedNormalizationData = new NormalizationDataModel();
        }

        /// <summary>
        /// Replaces the pending pair directly, for example current ball 2 with group 1 normalized
        /// to ball 5 with group 3.
        /// </summary>
        public void SetNormalizationWithSelectedGroup(int selectedCurrentBallId, int selectedNormalizeToBallId, int currentGroupId, int normalizationGroupId)
        {
            _selectedNormalizationData = new NormalizationDataModel
            {
                selectedCurrentBallId = selectedCurrentBallId,
                selectedNormalizeToBallId = selectedNormalizeToBallId,
                selectedCurrentBallGroupId = currentGroupId,
                selectedNormalizeToBallGroupId = normalizationGroupId
            };
        }

        public void MarkShotGroupDataAsDirty(bool dirty)
        {
            _isShotGroupDataDirty = dirty;
        }

        /// <summary>
        /// The shot that AddShotToShotGroup will add. While it is null, that method does nothing.
        /// </summary>
        public void SetShotCache(PerformanceShot shot)
		{
			_shotCache = shot;
		}

		//it save the last using club name 
		public void SetSelectedClub(Club club)		
        {
			_selectedClub = club;
        }


		/// <summary>
		/// Writes the pending picks into the cached group in place and returns that same instance,
		/// or null when no group is cached. Requires a selected club.
		/// </summary>
		public ShotGroup GetUpdatedShotGroup()
		{
			if (_shotGroupCache != null)
            {
				if (_selectedTags == null)
					_selectedTags = new List<Tag>();

                // The group takes the colour chosen in the colour selector since the menu opened, else keeps its own.
                _shotGroupCache.Color = _isColorSelected ? (Color32)_selectedColor : _shotGroupCache.Color;
                _shotGroupCache.Club = _selectedClub;
                _shotGroupCache.Name = _selectedClub.ClubName;
                _shotGroupCache.ClubName = _selectedClub.ClubName;
                // Must be computed before the next lines overwrite the ids. For example, cached
                // 3→5 with a selection of 3→7 gives true, but computed afterwards it would always
                // be false.
                var ballDataChanged = _shotGroupCache.CurrentBallId != _selectedNormalizationData.selectedCurrentBallId
                || _shotGroupCache.NormalizeToBallId != _selectedNormalizationData.selectedNormalizeToBallId;
                _shotGroupCache.CurrentBallId = _selectedNormalizationData.selectedCurrentBallId;
                _shotGroupCache.NormalizeToBallId = _selectedNormalizationData.selectedNormalizeToBallId;
                _shotGroupCache.CurrentBallGroupId = _selectedNormalizationData.selectedCurrentBallGroupId;
                _shotGroupCache.NormalizeToBallGroupId = _selectedNormalizationData.selectedNormalizeToBallGroupId;
                // Keeps the pair whole. A selection of current 4 with normalize -1 is stored as
                // -1/-1. The change check above and the update event below still use the selected
                // values, not the cleared ones.
                if (_shotGroupCache.CurrentBallId == -1 || _shotGroupCache.NormalizeToBallId == -1)
                {
                    _shotGroupCache.CurrentBallId = -1;
                    _shotGroupCache.NormalizeToBallId = -1;
                }
                if (ballDataChanged)
                {
                    // Publishes a copy of the group's shot list with the new ids. Subscribers to
                    // OnUpdateShotNormalizationDataSubject carry out the normalization itself.
                    UpdateTheShotsForNormalization(_shotGroupCache.Shots.ToList(), _selectedNormalizationData.selectedCurrentBallId, _selectedNormalizationData.selectedNormalizeToBallId, _selectedNormalizationData.selectedCurrentBallGroupId, _selectedNormalizationData.selectedNormalizeToBallGroupId);

                }
				// Assigns the selection list by reference. Later in-place selections change this
				// group's Tags until _selectedTags is replaced.
				_shotGroupCache.Tags = _selectedTags;
            }
			return _shotGroupCache;
		}
        /// <summary>
        /// Sends tag and normalization analytics events. It dereferences _shotGroupCache, so a
        /// group must be cached, and it compares against that group's stored values.
        /// </summary>
        public void HandleAnalyticLogging(bool isEditingCurrentShotGroup)
        {
            var selectedTags = _selectedTags.Select(tag => tag.name).ToArray();
            if (!isEditingCurrentShotGroup)
            {
                // For a new group, every selected tag name is reported as both the full tag list
                // and the added tags.
                if (selectedTags.Length > 0)
                {
                    _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track, "Tag Applied - Pro", new AnalyticsTrackTagsAppliedData { tags = selectedTags, added_tags = selectedTags });
                }
                if (_shotGroupCache.CurrentBallId != _selectedNormalizationData.selectedCurrentBallId
                || _shotGroupCache.NormalizeToBallId != _selectedNormalizationData.selectedNormalizeToBallId)
                {
                    // For each side, a ball id of -1 sends the ball group id cast to BallGroup,
                    // and any other id is cast to its ball enum. Concatenating with "" gives the
                    // enum member's name, or the number if no member matches.
                    _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track, "Normalization Applied - Pro", new AnalyticsTrackNormalizationAppliedData { normalize_to = _selectedNormalizationData.selectedNormalizeToBallId == -1 ? (BallGroup)_selectedNormalizationData.selectedNormalizeToBallGroupId + "" : (NormalizationBallType)_selectedNormalizationData.selectedNormalizeToBallId + "", ball_type = _selectedNormalizationData.selectedCurrentBallId == -1 ? (BallGroup)_selectedNormalizationData.selectedCurrentBallGroupId + "" : (BallType)_selectedNormalizationData.selectedCurrentBallId + "" });
                }
            }
            else
            {
                List<Tag> oldTags = _shotGroupCache.Tags;
                List<Tag> newTags = _selectedTags;
                // When the lists differ, added and removed names are found by set difference. Old
                // {A,B} and new {B,C} give added [C] and removed [A]. Duplicate names collapse
                // into a single entry.
                if (!TagListCompare.AreTagListsEqual(oldTags, newTags))
                {
                    HashSet<string> oldTagNamesSet = new HashSet<string>(_shotGroupCache.Tags.Select(tag => tag.name).ToArray());
                    HashSet<string> newTagNamesSet = new HashSet<string>(selectedTags);
                    List<string> addedTags = newTagNamesSet.Except(oldTagNamesSet).ToList();
                    List<string> removedTags = oldTagNamesSet.Except(newTagNamesSet).ToList();
                    string[] addedTagsArray = addedTags.ToArray();
                    string[] removedTagsArray = removedTags.ToArray();
                    _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track, "Tag Applied - Pro", new AnalyticsTrackTagsAppliedData { tags = selectedTags, added_tags = addedTagsArray, removed_tags = removedTagsArray });
                }
                // Uses the same id comparison and description rule as the new-group branch.
                if (_shotGroupCache.CurrentBallId != _selectedNormalizationData.selectedCurrentBallId
                || _shotGroupCache.NormalizeToBallId != _selectedNormalizationData.selectedNormalizeToBallId)
                {
                    _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track, "Normalization Applied - Pro", new AnalyticsTrackNormalizationAppliedData { normalize_to = _selectedNormalizationData.selectedNormalizeToBallId == -1 ? (BallGroup)_selectedNormalizationData.selectedNormalizeToBallGroupId + "" : (NormalizationBallType)_selectedNormalizationData.selectedNormalizeToBallId + "", ball_type = _selectedNormalizationData.selectedCurrentBallId == -1 ? (BallGroup)_selectedNormalizationData.selectedCurrentBallGroupId + "" : (BallType)_selectedNormalizationData.selectedCurrentBallId + "" });
                }
            }
        }

		/// <summary>
		/// Builds a new group from the current picks. Ball type and ball come from the active
		/// session's default configuration. A club must be selected.
		/// </summary>
		public ShotGroup CreateNewShotGroup()
		{
			var shotGroupConfiguration = ShotGroupConfiguration.GenerateDefault(_dataSystemFacade.GetActiveSession());
			if (_selectedTags == null)
				_selectedTags = new List<Tag>();

            // If either group id is -1, all four ids become -1. This changes
            // _selectedNormalizationData itself, not a copy.
            if (_selectedNormalizationData.selectedCurrentBallGroupId == -1 || _selectedNormalizationData.selectedNormalizeToBallGroupId == -1)
            {
                _selectedNormalizationData.selectedCurrentBallId = -1;
                _selectedNormalizationData.selectedNormalizeToBallId = -1;
                _selectedNormalizationData.selectedCurrentBallGroupId = -1;
                _selectedNormalizationData.selectedNormalizeToBallGroupId = -1;
            }

			// Tags shares the _selectedTags list. Color is the latest _selectedColor, whether it
			// was set by the colour selector, GetDefaultColor or SetCachedColor.
			return new ShotGroup
			{
				Name = _selectedClub.ClubName,
				Tags = _selectedTags,
				ClubName = _selectedClub.ClubName,
				Club = _selectedClub,
				BallType = shotGroupConfiguration.BallType,
				Ball = shotGroupConfiguration.Ball,
				Color = _selectedColor,
				CurrentBallId = _selectedNormalizationData.selectedCurrentBallId,
				NormalizeToBallId = _selectedNormalizationData.selectedNormalizeToBallId,
				CurrentBallGroupId = _selectedNormalizationData.selectedCurrentBallGroupId,
				NormalizeToBallGroupId = _selectedNormalizationData.selectedNormalizeToBallGroupId
            };
		}

		/// <summary>
		/// Builds a target-practice group whose tags are the current selection plus generated
		/// target tags, copied into a fresh list so _selectedTags itself gains no target tags.
		/// </summary>
		public ShotGroup CreateShotGroupTarget()
        {
			var shotGroupConfiguration = ShotGroupConfiguration.GenerateDefault(_dataSystemFacade.GetActiveSession());
			// Generated tags belong to a tag group named after the selected club and coloured with
			// _selectedColor.
			SerializableTagGroup tagGroup = new SerializableTagGroup(_selectedClub.ClubName, "", _selectedColor);
			List<Tag> tags = new List<Tag> { };

            tags.Clear();

            if (_selectedTags != null)
            {
                tags.AddRange(_selectedTags);
            }

            // When there is no target manager, no target tags are added, IsTargetMode is false and
            // every target field takes its default.
            TargetModeManager targetManager = ServiceLocator.Instance.TargetModeManager;

            if (targetManager != null)
            {
                // Tag text uses the raw distance when the display is metric and otherwise the
                // value converted with FSXMath.UnitConversion.M2YDS. The ShotGroup fields further
                // down store the raw values.
                float targetDistanceUnitConverted = ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric() ? targetManager.TargetData.targetDistance : FSXMath.UnitConversion.M2YDS(targetManager.TargetData.targetDistance);
                float minimumDistanceUnitConverted = ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric() ? targetManager.TargetData.minimumTargetDistance : FSXMath.UnitConversion.M2YDS(targetManager.TargetData.minimumTargetDistance);
                float targetRadius = targetManager.TargetData.targetRadius;
                string carryMode = targetManager.TargetData.CarryMode;

                // Non-static mode tags a distance range and a radius range, each scaled by the
                // radius percentage. For example, min 100, max 150 and 10 percent give "Target
                // 100-150" and "Radius 10-15".
                if (!targetManager.TargetData.isStaticMode)
                {
                    tags.Add(new Tag($"Target {minimumDistanceUnitConverted}-{targetDistanceUnitConverted}", tagGroup, false, null));
                    tags.Add(new Tag($"Radius {minimumDistanceUnitConverted * targetManager.TargetData.targetRadiusPercentage / 100}-{targetDistanceUnitConverted * targetManager.TargetData.targetRadiusPercentage / 100}", tagGroup, false, null));
                }
                else
                {
                    tags.Add(new Tag($"Target {targetDistanceUnitConverted}", tagGroup, false, null));
                    // Static mode tags one distance and the raw targetRadius, which is not
                    // unit-converted.
                    tags.Add(new Tag($"Radius {targetRadius}", tagGroup, false, null));
                }
                // The carry-mode string becomes a tag of its own.
                tags.Add(new Tag(carryMode, tagGroup, false, null));
            }
            // Keeps the cached group's colour when one is cached, otherwise takes a rotator
            // colour. TargetPosition and TargetMaxDistance both come from targetDistance.
            return new ShotGroup
			{
				Name = _selectedClub.ClubName,
				Tags = tags,
				ClubName = _selectedClub.ClubName,
				Club = _selectedClub,
				BallType = shotGroupConfiguration.BallType,
				Ball = shotGroupConfiguration.Ball,
                Color = _shotGroupCache != null ? _shotGroupCache.Color : (Color32)GetGroupColor(),
                TargetPosition = targetManager?.TargetData.targetDistance ?? default,
                TargetMinDistance = targetManager?.TargetData.minimumTargetDistance ?? default,
                TargetMaxDistance = targetManager?.TargetData.targetDistance ?? default,
                TargetModeRadius = targetManager?.TargetData.targetRadius ?? default,
                TargetModeRadiusPercentage = targetManager?.TargetData.targetRadiusPercentage ?? default,
                IsTargetMode = targetManager != null,
                IsStaticTargetMode = targetManager?.TargetData.isStaticMode ?? default,
                CarryTargetMode = targetManager?.TargetData.isCarryMode ?? default,
            };
        }

		/// <summary>
		/// Adds the cached shot to the given group through the data facade, then publishes a
		/// normalization update for that shot. The work starts when Subscribe runs, and completion
		/// is observed on the main thread.
		/// </summary>
		public void AddShotToShotGroup(ShotGroup shotGroup)
		{
			if (_shotCache != null)
			{
				Observable.Create<Unit>((observer) =>
				{
                    Func<Task> addShot = async () =>
                    {
                        await _dataSystemFacade.AddShotToShotGroup(_shotCache, shotGroup, true);

                        // The shot is read from _shotCache when this step runs after the await.
                        // For a normalized group it receives the group's ids; otherwise, if the
                        // shot carries normalization data, all -1 values are sent so subscribers
                        // clear it.
                        if (shotGroup.IsGroupNormalized())
                        {
                            UpdateTheShotsForNormalization(new List<PerformanceShot> { _shotCache }, shotGroup.CurrentBallId, shotGroup.NormalizeToBallId, (int)shotGroup.CurrentBallGroupId, (int)shotGroup.NormalizeToBallGroupId);
                        }
                        else if (_shotCache.BallNormalizationData != null)
                        {
                            UpdateTheShotsForNormalization(new List<PerformanceShot> { _shotCache }, -1, -1, -1, -1);
                        }

                        observer.OnCompleted();
                    };
                    addShot();
					// Returns an empty disposable, so disposing the subscription does not stop the
					// async work.
					return Disposable.Empty;
				})
				.ObserveOnMainThread()
				.Subscribe();
			}
		}

		/// <summary>
		/// Finds an existing group in the active session with the same club name, the same tag
		/// count and all of the given group's tags, or returns null.
		/// </summary>
		public ShotGroup CheckIfTheShotGroupExists(ShotGroup shotGroup)
		{
            // Tag counts must match, so together with the containment checks below a match holds
            // the same tags. Containment is checked with Tag equality.
            var allShotGroupsWithTags = _dataSystemFacade.GetActiveSession().ShotGroups.Where(x => x.ClubName == shotGroup.ClubName && x.Tags.Count == shotGroup.Tags.Count).ToList();

			List<ShotGroup> foundShotGroup = new List<ShotGroup>();

			if (allShotGroupsWithTags != null)
			{
				// Each pass narrows the candidates to those holding one more tag. Target [A,B]
				// with G1{A,B} and G2{A,C} keeps both after A and only G1 after B, so G1 is
				// returned. With no tags, the first same-club group without tags is returned.
				for (int i = 0; i < shotGroup.Tags.Count; i++)
				{
					for (int j = 0; j < allShotGroupsWithTags.Count; j++)
					{

						if (allShotGroupsWithTags[j].Tags.Contains(shotGroup.Tags[i]) && !foundShotGroup.Contains(allShotGroupsWithTags[j]))
						{
							foundShotGroup.Add(allShotGroupsWithTags[j]);
						}
					}

					allShotGroupsWithTags.Clear();
					allShotGroupsWithTags.AddRange(foundShotGroup);//if there is another tag for this shot group, it will check it too, otherwise the tag list is empty and the shotgroup is the best fit so far
					foundShotGroup.Clear();
				}
                return allShotGroupsWithTags.FirstOrDefault();
			}
			return null;
		}

		/// <summary>
		/// Ends every subscription. The field is nulled, so a repeated call skips the dispose
		/// through the null-conditional.
		/// </summary>
		public override void Cleanup()
        {
            base.Cleanup();
            _disposables?.Dispose();
            _disposables = null;
        }

        /// <summary>
        /// Stores a rotator colour as _selectedColor for CreateNewShotGroup. It does not set
        /// _isColorSelected, so GetUpdatedShotGroup will not apply this colour.
        /// </summary>
        public Color GetDefaultColor()
        {
            _selectedColor = GetGroupColor();
            return _selectedColor;
        }

        /// <summary>
        /// Replaces the list rather than clearing it, so a group that already holds the old list
        /// keeps its tags. The tag view is refreshed with animation.
        /// </summary>
        public void ClearTags()
        {
            _selectedTags = new List<Tag>();
            _onUpdateSelectedTagsSubject?.OnNext(_selectedTags);
            MakeFiltration();
        }

		/// <summary>
		/// Publishes every library tag with the caller's selection. Search, starred and sort flags
		/// are not applied here.
		/// </summary>
		public void UpdateTabItemControllerTags(List<Tag> selectedTagsList)
		{
			if (_tagLibrary == null)
			{
				return;
			}
			var newDataList = GetAllTags(_tagLibrary.GetTagGroups());

            _onUpdateTagsSubject?.OnNext(new FiltrationModel { filteredTags = newDataList, selectedTags = selectedTagsList, isAnimated = true });
        }

        /// <summary>
        /// Only publishes the request. The shots are normalized by whatever subscribes to
        /// OnUpdateShotNormalizationDataSubject.
        /// </summary>
        public void UpdateTheShotsForNormalization(List<PerformanceShot> shots, int currentBallId, int normalizedBallId, int currentBallGroupId, int normalizedBallGroupId)
        {
            _onUpdateShotNormalizationDataSubject?.OnNext(new NormalizationUpdateData { currentBall = currentBallId, normalizeBall = normalizedBallId, currentBallGroup = currentBallGroupId, normalizeBallGroup = normalizedBallGroupId, shot = shots });
        }

        /// <summary>
        /// Sort and search changes refresh the list without animation, while starred and selection
        /// changes use the animated default.
        /// </summary>
        private void OnAlphabeticValueChanged(bool isAlphabetic)
        {
            _isAlphabetic = isAlphabetic;
            MakeFiltration(false);
        }

        private void OnMostUsedValueChanged(bool isMostUsed)
        {
            _isMostUsed = isMostUsed;
            MakeFiltration(false);
        }

        private void OnStarredValueChanged(bool isStarred)
        {
            _isStarred = isStarred;
            MakeFiltration();
        }

        private void OnSearchStringChanged(string searchString)
        {
            _searchString = searchString;
            MakeFiltration(false);
        }

        /// <summary>
        /// Creates a tag named after the current search text, inside the first expanded tab's group
        /// or else the library's first group. If the library has no groups, nothing is created.
        /// </summary>
        private void OnCreateTagHandler()
        {
            _selectedTagGroup = GetSelectedShotGroup();
            AddTagsToTagGroup(_selectedTagGroup != null ? _selectedTagGroup : _tagLibrary.GetTagGroups().FirstOrDefault(), _searchString);
        }

		/// <summary>
		/// Registers a tab and gives it this aggregator. Null tabs are ignored.
		/// </summary>
		private void OnCreateTagGroup(TabItemController tabItemController)
        {
			if (tabItemController != null)
			{
				tabItemController.SetDataAggregator(this);
				_tabs.Add(tabItemController);
			}
        }

        /// <summary>
        /// Returns the group of the first expanded tab, or null when no tab is expanded.
        /// </summary>
        private TagGroup GetSelectedShotGroup()
        {
            var selectedTabs = _tabs.FirstOrDefault(x => x.IsExpended);
            if (selectedTabs == null)
            {
                return null;
            }
            return selectedTabs.GetTagGroup;
        }

		/// <summary>
		/// Called through the injection coordinator with the colour selector's sources. The
		/// subscriptions join _disposables so Cleanup ends them.
		/// </summary>
		private void Injection(IColorSelectorImageDataSource dataSource, IColorSelectorButtonsActionHandler cancelSource)
		{
			dataSource.OnInitialColorChangeObservable.Subscribe(SetSelectedColor).AddTo(_disposables);
			cancelSource.OnCancelColor.Subscribe(SetCachedColor).AddTo(_disposables);
		}

		private void SetSelectedColor(Color color)
        {
			_selectedColor = color;
			// Marks the colour as chosen, so GetUpdatedShotGroup applies it to the edited group.
			_isColorSelected = true;
			_onShotGroupColorChangedSubject.OnNext(_selectedColor);
        }

		/// <summary>
		/// On cancel, restores the cached group's colour, or a rotator colour for a new group, and
		/// publishes it. _isColorSelected is left unchanged.
		/// </summary>
		private void SetCachedColor()
        {
			_selectedColor = _shotGroupCache != null ? (Color)_shotGroupCache.Color : GetGroupColor();
			_onShotGroupColorChangedSubject.OnNext(_selectedColor);
        }

		/// <summary>
		/// Chooses the rotator index from the active session's group count and whether the active
		/// group has shots. For example, 3 groups with an empty active group give 2, 3 groups with
		/// shots give 3, 1 group that is empty gives 0, 1 group with shots gives 1, and no session
		/// or no active group gives 0.
		/// </summary>
		private Color GetGroupColor()
		{
            if (_dataSystemFacade.GetActiveSession() == null
                || _dataSystemFacade.GetActiveShotGroup() == null)
            {
                return _shotGroupColorRotator.NewShotGroupColor(0);
            }

			int shotsGroupCount = _dataSystemFacade.GetActiveSession().ShotGroups.Count;
			bool isEmpty = _dataSystemFacade.GetActiveShotGroup().Shots.Count == 0;

			if (shotsGroupCount > 1)
			{
				if (isEmpty)
					return _shotGroupColorRotator.NewShotGroupColor(shotsGroupCount - 1);

				return _shotGroupColorRotator.NewShotGroupColor(shotsGroupCount);
			}
			else
			{
				if (isEmpty)
					return _shotGroupColorRotator.NewShotGroupColor(0);

				return _shotGroupColorRotator.NewShotGroupColor(shotsGroupCount);
			}
		}

        /// <summary>
        /// Ignores null input. A selected tag is appended (selecting a tag already in the list adds
        /// it again), and a deselected one removes its first equal entry. The same list instance is
        /// then republished and the view refreshed.
        /// </summary>
        private void OnSelectTagHandler(TagSelection selectedTag)
        {
            if (selectedTag == null || selectedTag.TagItem == null)
            {
                return;
            }
            if (selectedTag.IsSelected)
            {
                _selectedTags.Add(selectedTag.TagItem);
            }
            else
            {
                _selectedTags.Remove(selectedTag.TagItem);
            }

            _onUpdateSelectedTagsSubject?.OnNext(_selectedTags);

            MakeFiltration();
        }

        private void OnSetFavoriteTagHandler(TagSelection favoriteTag)
        {
            if (favoriteTag == null || favoriteTag.TagItem == null)
            {
                return;
            }

            // Looks up the library's own tag by group name and tag name, so the favourite flag is
            // saved on the stored tag. If either lookup fails, nothing changes and nothing is
            // saved.
            TagGroup tagGroup = _tagLibrary.GetTagGroups()
                .FirstOrDefault(x => x.GetName() == favoriteTag.TagItem.tagGroup.tagGroupName);

            if (tagGroup != null)
            {
                Tag tag = tagGroup.GetTags().FirstOrDefault(x => x.name == favoriteTag.TagItem.name);
                if (tag != null)
                {
                    tag.Favorite = favoriteTag.IsSelected;
                    TagManager.SaveLibrary();
                }
            }

        }

        /// <summary>
        /// Rebuilds the visible tag list on each call, applying search, starred, alphabetical and
        /// most-used filters in that order, then publishes it with the current selection.
        /// </summary>
        private void MakeFiltration(bool isAnimated = true)
        {
            if (_tagLibrary == null)
            {
                return;
            }

            var filteredTags = GetAllTags(_tagLibrary.GetTagGroups());

            if (!string.IsNullOrEmpty(_searchString))
            {
                // Keeps tags whose names contain the search text, comparing with IgnoreCase in the
                // current culture. An empty or null search keeps all tags.
                filteredTags = filteredTags.FindAll(tag => tag.name.Contains(_searchString, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture));
            }
            if (_isStarred)
            {
                filteredTags = filteredTags.FindAll(x => x.Favorite);
            }
            if (_isAlphabetic)
            {
                filteredTags = filteredTags.OrderBy(t => t != null ? t.name : " ").ToList();
            }

            if (_isMostUsed)
            {
                // LINQ sorting is stable, so with both sorts on, tags are ordered by LastUsed
                // newest first, and tags with equal LastUsed keep their alphabetical order.
                filteredTags = filteredTags.OrderByDescending(t => t != null ? t.LastUsed : DateTime.MinValue).ToList();
            }

            _onUpdateTagsSubject?.OnNext(new FiltrationModel { filteredTags = filteredTags, selectedTags = _selectedTags, isAnimated = isAnimated });
        }

        /// <summary>
        /// Flattens all groups into one list. It also writes each tag's owning group name, library
        /// key and colour into its tagGroup, which changes the library's tag objects themselves.
        /// </summary>
        private List<Tag> GetAllTags(List<TagGroup> groups)
        {
            List<Tag> Tags = new List<Tag>();

            for (int i = 0; i < groups.Count; i++)
            {
                List<Tag> t = groups[i].GetTags().ToList();
                t.ForEach(x => { x.tagGroup.tagGroupName = groups[i].GetName();x.tagGroup.tagLibraryKey = groups[i].libraryKey; x.tagGroup.tagGroupColor = groups[i].tagGroupColor;});
                Tags.AddRange(t);
            }
            return Tags;
        }

        private void AddTagsToTagGroup(TagGroup group, string tagName)
        {
            if (group == null)
            {
                return;
            }

            // Adds the tag only if no tag in the group has exactly that name (case-sensitive),
            // then saves the library. Duplicates leave the library unchanged.
            if (!group.GetTags().Any(x => x.name == tagName))
            {
                SerializableTagGroup serializableTagGroup = new SerializableTagGroup(group.GetName(), group.libraryKey, group.tagGroupColor);
                Tag tagNew = new Tag(tagName, serializableTagGroup, false, null);
                group.GetTags().Add(tagNew);
                TagManager.SaveLibrary();
            }
        }
    }
}
