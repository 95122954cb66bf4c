/*
 * Runs the clubs, tags and balls selection menu for shot groups, and turns the user's choices into
 * a new or updated shot group. The constructor stores its collaborators and passes this same
 * instance to the view and to the three panel controllers in several roles. It also subscribes to
 * scene unloads, colour-theme changes, polling of the injected colour settings and a global
 * open-menu event. Opening the menu records whether the user is editing, publishes a
 * ClubsAndTagsPanelData and caches the group and shot in the aggregator. Applying either updates
 * or creates a shot group, and both paths rewrite the normalization tags before saving and then
 * emit close. Cleanup, which Dispose calls, disposes the subscriptions and unhooks the global
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.BallNormalization;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.DataStructures.Club;
using Club = Zenlanix.DataStructures.Club.Club;
using Zenlanix.EventSystem;
using Zenlanix.Global.Settings;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using SegmentAnalytics;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public class ClubsAndTagsSelectionMenuCoordinator : PrefabCoordinatorBase, IClubsAndTagsSelectionMenuColorsDataSource, ITagsPanelControllerActionHandler, IOpenClubsAndTagsPanelActionHandler, INormalizationDataSource, IClubsAndTagsSelectionMenuActionHandler, IOnSetSelectedClubDataActionHandler, IClubsAndTagsSelectionMenuDataSource
    {
        private ClubsAndTagsSelectionMenuController _viewController;
        private ClubsAndTagsSelectionMenuDataAggregator _dataAggregator;
        private SceneCoordinator _sceneCoordinator;
        private ColorMode _colorMode;
        /// <summary>
        /// Set by each open event and read later by OnApplyMenu to choose between updating and
        /// creating, so it keeps the last open's value until the next open.
        /// </summary>
        private bool _isEditing;
        /// <summary>
        /// Read only by RemoveNormalizationTag; every other method reads the session through
        /// _dataSource, which is filled from a separate constructor parameter.
        /// </summary>
        private IGenericSessionDataSource _sessionDataAggregator;

        /// <summary>
        /// Both settings must be non-null before SetColorMode runs, which is why the constructor
        /// waits for them with a polling observer instead of calling it directly.
        /// </summary>
        [Inject(Id = "colorsDark")] protected ClubsAndTagsSelectionMenuColorSettings _colorSettingsDark;
        [Inject(Id = "colorsLight")] protected ClubsAndTagsSelectionMenuColorSettings _colorSettingsLight;

        /// <summary>
        /// Starts with null, so anything that subscribes before the first theme is resolved
        /// receives null first.
        /// </summary>
        private BehaviorSubject<ClubsAndTagsSelectionMenuColorSettings> _onColorSettingsChangeSubject =
            new BehaviorSubject<ClubsAndTagsSelectionMenuColorSettings>(null);

        /// <summary>
        /// The clubs panel pushes selections into this subject and the coordinator subscribes at
        /// construction; the initial null is dropped by the guard in OnSetSelectedClub.
        /// </summary>
        private BehaviorSubject<Club> _onClubSelectedSubject = new BehaviorSubject<Club>(null);

        /// <summary>
        /// A new subscriber immediately gets the most recent panel data, or null if the menu has
        /// not been opened yet.
        /// </summary>
        private BehaviorSubject<ClubsAndTagsPanelData> _onOpenClubsAndTagsPanelSelectedSubject =
            new BehaviorSubject<ClubsAndTagsPanelData>(null);

        /// <summary>
        /// Plain subjects, unlike the BehaviorSubjects above, replay nothing, so only current
        /// subscribers see close and cancel.
        /// </summary>
        private Subject<Unit> _onCloseMenuSubject = new Subject<Unit>();

        private Subject<Unit> _onCancelMenuSubject = new Subject<Unit>();
        
        /// <summary>
        /// Set to null in Cleanup; the null-conditional dispose there lets Cleanup run more than
        /// once without throwing.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        private DataSystemFacade _dataSystemFacade;
        private IGenericSessionDataSource _dataSource;

        /// <summary>
        /// These prefixes are combined with enum member names to build tag text, and the
        /// Does...TagExist checks rebuild the same strings to recognize old tags.
        /// </summary>
        private const string NormalizedTag = "Normalized";
        private const string NormalizedTagGroupName = "Normalization";
        private const string NormalizedToPrefix = "Normalized to: ";
        private const string BallTypePrefix = "Ball Type: ";
        private const string BallGroupPrefix = "Ball Group: ";
        /// <summary>
        /// Bounds the attempts to add a new group in CreateTheShotGroup; the value counts total
        /// attempts, not retries after the first.
        /// </summary>
        private const int MaxSQLiteConnectionRetries = 3;

        private ShotGroupColorRotator _shotGroupColorRotator;
        private BallNormalizationFactorFacade _ballNormalizationFactorFacade;
        private AnalyticsCoordinator _analyticsCoordinator;

        public ClubsAndTagsSelectionMenuCoordinator(CanvasSortingOrderController sortingOrderController,
            ClubsAndTagsSelectionMenuController viewController, ClubsAndTagsSelectionMenuDataAggregator dataAggregator, SceneCoordinator sceneCoordinator, InjectionCoordinator injectionCoordinator, ClubsPanelController clubsPanelController, TagsPanelController tagsPanelController, BallsPanelController ballsPanelController, DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataAggregator, ShotGroupColorRotator shotGroupColorRotator, IGenericSessionDataSource dataSource, BallNormalizationFactorFacade ballNormalizationFactorFacade) : 
            base(sortingOrderController, viewController)
        {
            _sessionDataAggregator = sessionDataAggregator;
            _dataSource = dataSource;
            _dataSystemFacade = dataSystemFacade;
            _viewController = viewController;
            _dataAggregator = dataAggregator;
            _sceneCoordinator = sceneCoordinator;
            _shotGroupColorRotator = shotGroupColorRotator;
            _ballNormalizationFactorFacade = ballNormalizationFactorFacade;

            injectionCoordinator.InstallInterfaces(this);
            _viewController.Setup(this, this, _dataAggregator, this, _dataAggregator);
            _viewController.SetActionHandler(this);

            // Only the additive driving range scene hides the menu; see OnSceneUnloaded.
            _sceneCoordinator.OnSceneUnloadedObservable
                .Subscribe(OnSceneUnloaded)
                .AddTo(_disposables);

            _onClubSelectedSubject.Subscribe(OnSetSelectedClub).AddTo(_disposables);

            // Both handlers are removed again in Cleanup; without that the global controller and
            // event manager would keep calling into a disposed coordinator.
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetColorMode;
            EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>().openClubsAndTagsmenuEvent +=
                OpenClubAndTagsPanelHandler;

            // Zenject fills the Inject fields after the constructor returns, so they are still
            // null here; ObserveEveryValueChanged checks the expression every frame and emits on
            // each change, so SetColorMode runs once both settings arrive and false values are
            // skipped.
            this
                .ObserveEveryValueChanged(_ => _colorSettingsDark != null && _colorSettingsLight != null)
                .Subscribe(x =>
                {
                    if (!x)
                    {
                        return;
                    }

                    SetColorMode();
                })
                .AddTo(_disposables);

            // The clubs panel receives the selection subject itself, which links its picks to
            // OnSetSelectedClub through the subscription above.
            clubsPanelController.Setup(_onClubSelectedSubject, this, this, dataAggregator);
            tagsPanelController.Setup(this, _dataAggregator, this);
            ballsPanelController.Setup(this, this, _dataAggregator);

            // The menu starts hidden and is shown only in response to the open event.
            _viewController.HideMenu();
        }
        
        /// <summary>
        /// Method injection runs after construction, so _analyticsCoordinator is null while the
        /// constructor body runs.
        /// </summary>
        [Inject]
        private void Inject(AnalyticsCoordinator analyticsCoordinator)
        {
            _analyticsCoordinator = analyticsCoordinator;
        }

        private void OnSceneUnloaded(string sceneId)
        {
            // Contains rather than equality, so any scene id that includes the constant triggers
            // the hide.
            if (sceneId.Contains(SceneId.ADDITIVEDRIVINGRANGE_SCENE))
            {
                _viewController.HideMenu();
            }
        }

        private void SetColorMode()
        {
            // Compares exact runtime types, so only a theme whose type is exactly DarkColorTheme
            // maps to Dark; any other type, a subclass included, gives Light.
            _colorMode = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() ==
                         typeof(DarkColorTheme)
                ? ColorMode.Dark
                : ColorMode.Light;

            _onColorSettingsChangeSubject.OnNext(_colorMode == ColorMode.Light ? _colorSettingsLight : _colorSettingsDark);
        }

        public IObservable<ClubsAndTagsSelectionMenuColorSettings> OnColorSettingsChangeObservable =>
            _onColorSettingsChangeSubject.AsObservable();

        public IObservable<ClubsAndTagsPanelData> OnOpenPanelObservable => _onOpenClubsAndTagsPanelSelectedSubject.AsObservable();

        public IObservable<NormalizationUpdateData> OnShotEditNormalization => _dataAggregator.OnUpdateShotNormalizationDataSubject;

        /// <summary>
        /// Raised through the global event; index is cast to TabsType, group and shot are cast
        /// directly, so an object of another type throws InvalidCastException.
        /// </summary>
        private void OpenClubAndTagsPanelHandler(int index, bool isEditing, object group, object shot)
        {
            // While the workflow is in SignatureFitState the event is ignored entirely and no menu
            // state changes.
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                return;
            }
            
            // With no group passed the active group is used, and shotGroup can still be null if
            // there is no active group.
            ShotGroup shotGroup = group != null ? (ShotGroup)group : _dataSource.GetActiveShotGroup();
            PerformanceShot performanceShot = (PerformanceShot)shot;

            _isEditing = isEditing;

            ClubsAndTagsPanelData clubsAndTagsPanelData = new ClubsAndTagsPanelData()
            {
                tabsType = (TabsType)index,
                IsEditing = isEditing,
                shotGroup = shotGroup,
                shot = performanceShot
            };

            // From creating new group, set default color
            if (!isEditing)
            {
                // ColorCache is set only for a new group; when editing it keeps default(Color).
                Color defaultColor = _dataAggregator.GetDefaultColor();
                clubsAndTagsPanelData.ColorCache = defaultColor;
                
                if (shotGroup != null)
                {
                    // Requires both nullable ball group ids to hold values, since .Value throws
                    // InvalidOperationException on null.
                    _dataAggregator.SetNormalizationWithSelectedGroup(shotGroup.CurrentBallId, shotGroup.NormalizeToBallId, shotGroup.CurrentBallGroupId.Value, shotGroup.NormalizeToBallGroupId.Value);
                }
                else
                {
                    _dataAggregator.CleanupBallNormalization();
                }
            }

            // Subscribers receive the panel data before the aggregator's tag, group and shot
            // caches are updated on the next three lines.
            _onOpenClubsAndTagsPanelSelectedSubject.OnNext(clubsAndTagsPanelData);
            _dataAggregator.UpdateTabItemControllerTags(shotGroup?.Tags);
            _dataAggregator.SetShotGroupCache(shotGroup, _isEditing);
            _dataAggregator.SetShotCache(performanceShot);
        }

        /// <summary>
        /// Not awaited by its callers, so OnApplyMenu returns before saving finishes; close is
        /// emitted only after a duplicate is reused or an add succeeds.
        /// </summary>
        private async void CreateTheShotGroup(List<Tag> tags = null)
        {
            PerformanceSession currentSession = _dataSource.GetActiveSession();

            // Target mode is read from the current active group, if there is one.
            ShotGroup shotGroup =
                _dataSource.GetActiveShotGroup()?.IsTargetMode == true && ServiceLocator.Instance.TargetModeManager != null
                    ? _dataAggregator.CreateShotGroupTarget()
                    : _dataAggregator.CreateNewShotGroup();

            // Tags from UpdateTheShotGroup replace the tags the aggregator built into the new
            // group.
            if (tags != null)
            {
                shotGroup.Tags = tags;
            }

            shotGroup.Session = currentSession;
            
            // A copy is edited because CheckAndRemoveNormalizationTags walks shotGroup.Tags by
            // index while removing from the list it is given.
            List<Tag> tagUpdate = new List<Tag>(shotGroup.Tags);
            CheckAndAddNormalizationTag(shotGroup, tagUpdate);
            shotGroup.Tags = tagUpdate;

            // An equal group already in the session becomes active and receives the shot instead
            // of saving a second copy; tags are cleared only if the aggregator marked its data
            // dirty.
            if (_dataSource.TryGetDuplicateShotGroup(shotGroup, out ShotGroup duplicateShotGroup))
            {
                _dataSystemFacade.SetActiveShotGroup(duplicateShotGroup);
                _dataAggregator.AddShotToShotGroup(duplicateShotGroup);
                if(_dataAggregator.IsShotGroupDataDirty())
                {
                    _dataAggregator.ClearTags();
                    _dataAggregator.MarkShotGroupDataAsDirty(false);
                }
            }
            else
            {
                _dataAggregator.ClearTags();
                bool success = false;
                int retryCount = 0;
                // An add that throws is retried up to MaxSQLiteConnectionRetries (3) times. After
                // three failures the error is logged, the dirty flag stays set, and the menu
                // stays open.
                while (!success && retryCount < MaxSQLiteConnectionRetries)
                {
                    try
                    {
                        // Each failed attempt retries immediately with no delay between calls.
                        await _dataSystemFacade.AddShotGroupToSession(shotGroup, currentSession);
                        success = true;
                    }
                    catch (Exception e)
                    {
                        retryCount++;
                        if (retryCount >= MaxSQLiteConnectionRetries)
                            Debug.LogException(e);
                    }
                }
                
                if (success)
                    _dataAggregator.MarkShotGroupDataAsDirty(false);
                else
                    return;
            }
            
            OnCloseMenu();
        }

        private async void UpdateTheShotGroup()
        {
            // The edited group comes from the aggregator's cache that OpenClubAndTagsPanelHandler
            // filled; shotGroup.Club must be non-null for the ClubType read below.
            var shotGroup = _dataAggregator.GetUpdatedShotGroup();
            
            List<Tag> tagUpdate = new List<Tag>(shotGroup.Tags);
            ShotGroupConfiguration.Configuration shotGroupConfig = new ShotGroupConfiguration.Configuration()
            {
                Club = shotGroup.Club,
                Color = shotGroup.Color,
                ShotGroupName = shotGroup.Name,
                ClubType = shotGroup.Club.ClubType,
                ClubName = shotGroup.ClubName,
                Ball = shotGroup.Ball,
                BallType = shotGroup.BallType,
                Tags = tagUpdate
            };

            // The duplicate-check model is built before normalization tags are rewritten at the
            // next step, and it gets the active session so the check runs against that session.
            ShotGroup shotGroupDuplicateCheckModel = ServiceLocator.Instance.ShotGroupConfiguration.ShotFromConfig(shotGroupConfig);
            shotGroupDuplicateCheckModel.Session = _dataSource.GetActiveSession();
              
            CheckAndAddNormalizationTag(shotGroup, tagUpdate);
            shotGroup.Tags = tagUpdate;
            
            bool duplicateShotGroupExists = _dataSource.TryGetDuplicateShotGroup(shotGroupDuplicateCheckModel, out ShotGroup duplicateShotGroup);

            ShotGroup activeShotGroup = _dataSource.GetActiveShotGroup();
            // Evaluates to 0 when there is no active session.
            int shotGroupCount = _dataSource.GetActiveSession()?.ShotGroups.Count ?? 0;

            // When no duplicate exists but a group is active, the edit becomes a new group via
            // CreateTheShotGroup, with a rotated colour, instead of an update.
            if (!duplicateShotGroupExists && activeShotGroup != null)
            {
                var isEmpty = activeShotGroup.Shots.Count == 0;
                if (shotGroupCount > 1)
                {
                    // Example: with 3 groups, an empty active group gives NewShotGroupColor(2) and
                    // a non-empty one gives NewShotGroupColor(3).
                    shotGroupConfig.Color = isEmpty ? _shotGroupColorRotator.NewShotGroupColor(shotGroupCount - 1) : _shotGroupColorRotator.NewShotGroupColor(shotGroupCount);
                }
                else
                {
                    // With 0 or 1 groups the index is 0 for an empty active group and
                    // shotGroupCount otherwise, e.g. 1 group with shots gives index 1.
                    shotGroupConfig.Color = _shotGroupColorRotator.NewShotGroupColor(isEmpty ? 0 : shotGroupCount);
                }
                
                // CreateTheShotGroup is async void and is not awaited; it sets the active group
                // and closes the menu itself.
                CreateTheShotGroup(tagUpdate);
                return;
            }
            else
            {
                // Ensure the active shot group is set to null / new shotgroup if we deleted before we updated
                if (activeShotGroup?.Id != shotGroup.Id)
                    _dataSystemFacade.SetActiveShotGroup(shotGroup);
                
                // Both the duplicate case and the no-active-group case save shotGroup itself, not
                // the duplicate that was found.
                await _dataSystemFacade.UpdateShotGroupAsync(shotGroup);
            }
            _dataSystemFacade.SetActiveShotGroup(shotGroup);
            OnCloseMenu();
        }
        
        /// <summary>
        /// Strips the old normalization tags from shotGroupTags, then adds up to three new ones:
        /// "Normalized", a ball tag and a normalized-to tag.
        /// </summary>
        private void CheckAndAddNormalizationTag(ShotGroup shotGroup, List<Tag> shotGroupTags)
        {
            CheckAndRemoveNormalizationTags(shotGroup, shotGroupTags);
            
            Tag ball = null;
            Tag normalizeTo = null;

            // Comparing a nullable id with -1 is false when the id is null, so a null group id
            // produces no ball tag; a group id with ball id -1 gives a group tag, and a ball id
            // above -1 gives a ball-type tag.
            if (shotGroup.CurrentBallGroupId > -1 && shotGroup.CurrentBallId == -1)
            {
                ball = new Tag(PascalCaseToSpacedString($"{BallGroupPrefix}{(BallGroup)shotGroup.CurrentBallGroupId.Value}"));
            }
            else if (shotGroup.CurrentBallGroupId > -1 && shotGroup.CurrentBallId > -1)
            {
                ball = new Tag(PascalCaseToSpacedString($"{BallTypePrefix}{(BallType)shotGroup.CurrentBallId}"));
            }

            if (shotGroup.NormalizeToBallGroupId > -1 && shotGroup.NormalizeToBallId == -1)
            {
                normalizeTo = new Tag(PascalCaseToSpacedString($"{BallGroupPrefix}{(BallGroup)shotGroup.NormalizeToBallGroupId.Value}"));
            }
            else if (shotGroup.NormalizeToBallGroupId > -1 && shotGroup.NormalizeToBallId > -1)
            {
                // The specific-ball target uses NormalizationBallType with the "Normalized to: "
                // prefix, while a group-only target reuses the "Ball Group: " prefix.
                normalizeTo = new Tag(PascalCaseToSpacedString($"{NormalizedToPrefix}{(NormalizationBallType)shotGroup.NormalizeToBallId}"));
            }
           
            // add new normalization tag 
            if (shotGroup.CurrentBallGroupId > -1 && shotGroup.NormalizeToBallGroupId > -1)
            {
                Tag normalizedTag = new Tag(NormalizedTag);
                SerializableTagGroup normalizedTagGroup = new SerializableTagGroup(NormalizedTagGroupName, "", shotGroup.Color);
                normalizedTag.tagGroup = normalizedTagGroup;
                shotGroupTags.Add(normalizedTag);
                if (ball != null)
                {
                    ball.tagGroup = normalizedTagGroup;
                    shotGroupTags.Add(ball);
                }
                if (normalizeTo != null)
                {
                    normalizeTo.tagGroup = normalizedTagGroup;
                    shotGroupTags.Add(normalizeTo);
                }
            }
        }

        private void RemoveNormalizationTag()
        {
            // With no active shot group there is nothing to remove, so the menu just closes.
            var shotGroup = _sessionDataAggregator.GetActiveShotGroup();
            if (shotGroup == null)
            {
                OnCloseMenu();
                return;
            }
            
            // Copied for the same reason as in CreateTheShotGroup: removal must not change the
            // list being scanned.
            List<Tag> tagUpdate = new List<Tag>(shotGroup.Tags);
            
            CheckAndRemoveNormalizationTags(shotGroup, tagUpdate);
            shotGroup.DisableNormalization();
            
            shotGroup.Tags = tagUpdate;
            
            // Here the change is applied only through SetActiveShotGroup, unlike
            // UpdateTheShotGroup, which also calls UpdateShotGroupAsync.
            _dataSystemFacade.SetActiveShotGroup(shotGroup);

            OnCloseMenu();
        }
        
        /// <summary>
        /// Inserts spaces at word boundaries in three passes: before a capital that starts a
        /// lowercase run, between lowercase and uppercase or digit, and between a letter and a
        /// digit. Example: "XYBall2" becomes "XY Ball2", then "XY Ball 2".
        /// </summary>
        private string PascalCaseToSpacedString(string input)
        {
            return System.Text.RegularExpressions.Regex.Replace(
                    System.Text.RegularExpressions.Regex.Replace(
                        System.Text.RegularExpressions.Regex.Replace(input, @"(?<=[A-Z])(?=[A-Z][a-z])", " "),
                        @"(?<=\p{Ll})(?=\p{Lu}|\d)", " "),
                    @"(?<=\p{L})(?=\d)", " ")
                .Trim();
        }

        /// <summary>
        /// Drops the spaces and title-cases each word. Callers lowercase the result, so stored
        /// spaced names still match enum-built names: "Ball Type: XY Ball 2" and "Ball Type:
        /// XYBall2" both end as "balltype:xyball2".
        /// </summary>
        private string SpacedToPascalCaseString(string input)
        {
            var textInfo = System.Globalization.CultureInfo.CurrentCulture.TextInfo;
            var words = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Empty or all-space input is returned unchanged.
            if (words.Length == 0)
            {
                return input;
            }

            var res = string.Empty;
            for (int i = 0; i < words.Length; ++i)
            {
                res += textInfo.ToTitleCase(words[i].ToLower());
            }
            

            return res.Trim();
        }
        
        /// <summary>
        /// Scans shotGroup.Tags by index but removes from shotGroupTags, so the caller must pass a
        /// separate copy; removing from the scanned list would skip the tag after each removal.
        /// List.Remove deletes the first equal entry.
        /// </summary>
        private void CheckAndRemoveNormalizationTags(ShotGroup shotGroup, List<Tag> shotGroupTags)
        {
            // Remove all normalization tag types
            for (int i = 0; i < shotGroup.Tags.Count; ++i)
            {
                Tag currentTag = shotGroup.Tags[i];
                var tagName = SpacedToPascalCaseString(currentTag.name).ToLower();
                // The plain "Normalized" tag is matched by case-insensitive name; the other kinds
                // are matched against strings rebuilt from every enum member.
                if (currentTag.name.ToLower() == NormalizedTag.ToLower())
                {
                    shotGroupTags.Remove(currentTag);
                }
                else if (DoesBallTypeTagExist(tagName))
                {
                    shotGroupTags.Remove(currentTag);
                }
                else if (DoesNormalizationToTagExist(tagName))
                {
                    shotGroupTags.Remove(currentTag);
                }
                else if (DoesBallGroupTagExist(tagName))
                {
                    shotGroupTags.Remove(currentTag);
                }
            }
        }
        
        private bool DoesBallTypeTagExist(string tagName)
        {
            // Rebuilds the compact lowercase name for each BallType member and compares; returns
            // true on the first match.
            foreach (BallType value in Enum.GetValues(typeof(BallType)))
            {
                var tag = SpacedToPascalCaseString($"{BallTypePrefix}{value}").ToLower();
                if (tagName == tag)
                {
                    return true;
                }
            }

            return false;
        }
        
        private bool DoesNormalizationToTagExist(string tagName)
        {
            // Same scan over NormalizationBallType members with the "Normalized to: " prefix.
            foreach (NormalizationBallType value in Enum.GetValues(typeof(NormalizationBallType)))
            {
                var tag = SpacedToPascalCaseString($"{NormalizedToPrefix}{value}").ToLower();
                if (tagName == tag)
                {
                    return true;
                }
            }

            return false;
        }
        
        private bool DoesBallGroupTagExist(string tagName)
        {
            // Same scan over BallGroup members with the "Ball Group: " prefix.
            foreach (BallGroup value in Enum.GetValues(typeof(BallGroup)))
            {
                var tag = SpacedToPascalCaseString($"{BallGroupPrefix}{value}").ToLower();
                if (tagName == tag)
                {
                    return true;
                }
            }

            return false;
        }

        public IObservable<Unit> OnCloseMenuObservable => _onCloseMenuSubject.AsObservable();

        public IObservable<Unit> OnCancelMenuObservable => _onCancelMenuSubject.AsObservable();

        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);
        }

        /// <summary>
        /// Disposing _disposables ends the scene, club-selection and colour-polling subscriptions;
        /// the global event handlers are removed separately afterwards.
        /// </summary>
        protected override void Cleanup()
        {
            base.Cleanup();
            _dataAggregator.Cleanup();
            _disposables?.Dispose();
            _disposables = null;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetColorMode;
            EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>().openClubsAndTagsmenuEvent -=
                OpenClubAndTagsPanelHandler;
        }

        #region ITagsPanelControllerActionHandler

        /// <summary>
        /// The analytics flag matches the branch taken; neither branch is awaited, so saving and
        /// close happen after this returns.
        /// </summary>
        public void OnApplyMenu()
        {
            if (_isEditing)
            {
                _dataAggregator.HandleAnalyticLogging(true);
                UpdateTheShotGroup();
            }
            else
            {
                _dataAggregator.HandleAnalyticLogging(false);
                CreateTheShotGroup();
            }
        }

        public void OnCancelMenu()
        {
            // Cancelling on the Balls tab clears normalization on the active group;
            // RemoveNormalizationTag emits close first, so that tab produces both close and
            // cancel, in that order.
            if (_viewController.GetClubsOrTagsPanel() == TabsType.Balls)
            {
                _dataAggregator.CleanupBallNormalization();
                RemoveNormalizationTag();
            }
            _onCancelMenuSubject.OnNext();
        }

        public void OnCloseMenu()
        {
            _onCloseMenuSubject.OnNext();
        }
        
        /// <summary>
        /// Opens the colour picker page through the event system instead of directly.
        /// </summary>
        public void OnOpenColorPickerMenu()
        {
            EventManager.Instance
                .GetEvent<CreatePageEvent>()
                .InvokeType<ColorPickerPage>();
        }

        #endregion

        #region IClubsAndTagsSelectionMenuActionHandler

        /// <summary>
        /// Each toggle switches the view to its tab, passing along the toggle state.
        /// </summary>
        public void OnClubToggleSwitched(bool isOn)
        {
            _viewController.SetClubsOrTagsPanel(isOn, TabsType.Clubs);
        }

        public void OnTagToggleSwitched(bool isOn)
        {
            _viewController.SetClubsOrTagsPanel(isOn, TabsType.Tags);
        }

        public void OnBallToggleSwitched(bool isOn)
        {
            _viewController.SetClubsOrTagsPanel(isOn, TabsType.Balls);
        }

        #endregion
       

        /// <summary>
        /// Dispose only runs Cleanup, so repeated calls depend on Cleanup tolerating them.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
        }

        public void OnSetSelectedClub(Club selectedClub)
        {
            // Drops the BehaviorSubject's initial null and any cleared selection.
            if (selectedClub == null)
            {
                return;
            }

            _dataAggregator.SetSelectedClub(selectedClub);
            // The club name is read back from the aggregator after it has stored the new
            // selection.
            _viewController.SetClubName(_dataAggregator.GetSelectedClubName);
        }
    }

    /// <summary>
    /// Built by OpenClubAndTagsPanelHandler each time the menu opens and published through
    /// OnOpenPanelObservable; shotGroup and shot may be null.
    /// </summary>
    public class ClubsAndTagsPanelData
    {
        public TabsType tabsType;
        public bool IsEditing;
        public Color ColorCache;
        public ShotGroup shotGroup;
        public PerformanceShot shot;
    }
}
