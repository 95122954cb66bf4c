/*
 * Ties the lifetime of one TargetModeManager, kept on ServiceLocator.Instance, to events from the
 * global EventManager and to two data-source observables. Start events create the manager only
 * when the slot is empty. Stop and session-end events dispose it and clear the slot. Selecting a
 * shot group, or a selected shot, whose TargetMinDistance and TargetModeRadius are both positive
 * starts the manager and loads that group's settings into it; other selections stop a running
 * target mode. The create-shot-group event builds a configuration from the active group's tags
 * (plus new target tags when asked), then either creates a new group or switches to an existing
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using FSXMath;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using Zenlanix.WorldToScreenSpace;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

#nullable enable
namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeInitializer : IDisposable
    {
        #region Fields

        private ServiceLocator? _serviceLocator;
        private CamerasController? _camerasController;
        /// <summary>
        /// Not used by this class directly; it is handed to each TargetModeManager created in
        /// StartTargetMode.
        /// </summary>
        private WorldToScreenSpaceAnchorFactory _worldToScreenSpaceAnchorFactory;
        private DataSystemFacade? _dataSystemFacade;
        private IGenericSessionDataSource? _dataSource;
        /// <summary>
        /// Picks the color of a newly created group from the colors of session groups that already
        /// hold shots and the group count.
        /// </summary>
        private ShotGroupColorRotator? _shotGroupColorRotator;
        /// <summary>
        /// The group most recently created, switched to or selected here; InsertShotIntoActiveGroup
        /// and the OnEdit callback read it.
        /// </summary>
        private ShotGroup? _currentShotGroup;

        private const string Target = "target";
        private const string Radius = "radius";
        private const string Carry = "carry";
        private const string Total = "total";
        
        /// <summary>
        /// Any tag whose name contains one of these words, ignoring case, counts as a target tag
        /// and is stripped from the copied tag list before new target tags are added. Regenerated
        /// tags therefore replace earlier ones; for example "Radius 10-15" matches "radius".
        /// </summary>
        private readonly List<string> _targetModeTagKeyWords = new()
        {
            Target,
            Radius,
            Carry,
            Total
        };

        /// <summary>
        /// Holds the current shot group configuration, the tag group reused for target tags, and
        /// the carry and static flags pushed by events.
        /// </summary>
        private EditShotGroupUIViewModel? _viewModel;

        #endregion

        #region Rx Observables

        /// <summary>
        /// As a BehaviorSubject it replays its latest value to each new subscriber, starting with
        /// false.
        /// </summary>
        private BehaviorSubject<bool> _onSetTargetModeStateSubject
            = new(false);

        public IObservable<bool> OnSetTargetModeStateObservable => _onSetTargetModeStateSubject.AsObservable();
        
        /// <summary>
        /// Collects the two observable subscriptions made in the constructor so Dispose can end
        /// them together.
        /// </summary>
        private CompositeDisposable _disposables = new();

        #endregion
        
        #region Constructors
        
        /// <summary>
        /// Handlers are attached with += to the EventManager singleton and removed only in Dispose,
        /// so each instance stays reachable and keeps reacting until it is disposed.
        /// </summary>
        public TargetModeInitializer(CamerasController camerasController,
            WorldToScreenSpaceAnchorFactory worldToScreenSpaceAnchorFactory, DataSystemFacade dataSystemFacade,
            IGenericSessionDataSource dataSource, ShotGroupColorRotator shotGroupColorRotator,
            ITargetModeDataSource targetModeDataSource, ITargetModeShotDataSource targetModeShotDataSource)
        {
            // Every handler dereferences the view model with !, so it is created before any
            // subscription is made.
            _viewModel ??= new EditShotGroupUIViewModel();
            EventManager.Instance.GetEvent<OnTargetModeCarryTotalChanged>().boolEvent
                += HandleTargetModeCarryTotalChange;
            EventManager.Instance.GetEvent<OnTargetModeStaticRandomModeChanged>().boolEvent
                += HandleTargetModeStaticRandomChange;
            EventManager.Instance.GetEvent<OnTargetModeCreateShotGroup>().boolEvent += CreateShotGroupTarget;

            _dataSource = dataSource;
            _shotGroupColorRotator = shotGroupColorRotator;
            _dataSystemFacade = dataSystemFacade;
            _camerasController = camerasController;
            
            EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent += StartTargetMode;
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent += StopTargetMode;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += EndSession;
            
            _worldToScreenSpaceAnchorFactory = worldToScreenSpaceAnchorFactory;

            // Group selections and shot selections both funnel into the same start-or-stop
            // decision below.
            targetModeDataSource.OnSetActiveTargetModeGroupObservable.Subscribe(OnSelectTargetModeShotGroup)
                .AddTo(_disposables);
            targetModeShotDataSource.OnSetShotAsActiveForTargetModeObservable.Subscribe(OnSelectShot)
                .AddTo(_disposables);
        }
        
        #endregion

        #region IDisposable
        
        /// <summary>
        /// Removes the handlers in roughly the reverse of the order they were added, then ends the
        /// observable subscriptions. An exception is logged and not rethrown, and the steps after
        /// the failing one do not run.
        /// </summary>
        public void Dispose()
        {
            try
            {
                EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent -= StartTargetMode;
                EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent -= StopTargetMode;
                EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= EndSession;
                EventManager.Instance.GetEvent<OnTargetModeCreateShotGroup>().boolEvent -= CreateShotGroupTarget;
                EventManager.Instance.GetEvent<OnTargetModeCarryTotalChanged>().boolEvent
                    -= HandleTargetModeCarryTotalChange;
                EventManager.Instance.GetEvent<OnTargetModeStaticRandomModeChanged>().boolEvent
                    -= HandleTargetModeStaticRandomChange;
                _disposables.Dispose();
            }
            catch (Exception e)
            {
                Logger.LogError("Cannot dispose of " + nameof(TargetModeInitializer) + ". Exception code: " + e);
            }
        }
        
        #endregion

        #region Handlers

        /// <summary>
        /// The view model's configuration is refreshed on every call, even when a manager already
        /// exists. The null check makes repeated start events reuse the existing manager instead of
        /// creating a second one. Only NullReferenceException is caught.
        /// </summary>
        private void StartTargetMode()
        {
            try
            {
                _viewModel!.currentConfiguration = ServiceLocator.Instance.ShotGroupConfiguration;
                if (ServiceLocator.Instance.TargetModeManager != null)
                    return;

                var serviceLocator = ServiceLocator.Instance;
                var eventManager = EventManager.Instance;
                // The TargetModeManager constructor subscribes to the distance-set event and
                // raises the practice-state event with true.
                serviceLocator.TargetModeManager = new TargetModeManager(serviceLocator, serviceLocator.ViewDataFactory,
                    serviceLocator.DataManager, eventManager, _camerasController!, _worldToScreenSpaceAnchorFactory,
                    _dataSystemFacade!);
            }
            catch (NullReferenceException e)
            {
                Logger.LogError("Error creating Target Mode Manager. Exception: " + e);
            }
        }

        /// <summary>
        /// Passing false makes the manager's Dispose raise the create-shot-group event with false,
        /// so a plain group is built when the session ends.
        /// </summary>
        private void EndSession()
        {
            StopTargetMode(false);
        }

        /// <summary>
        /// Disposing first and then clearing the slot lets a later StartTargetMode build a fresh
        /// manager. The flag only controls whether the manager raises the create-shot-group event
        /// while disposing.
        /// </summary>
        private void StopTargetMode(bool calledFromOutsideTargetMode)
        {
            try
            {
                var serviceLocator = ServiceLocator.Instance;
                if (serviceLocator.TargetModeManager != null)
                {
                    serviceLocator
                        .TargetModeManager?.Dispose(calledFromOutsideTargetMode);
                    serviceLocator.TargetModeManager = null;
                }
            }
            catch (NullReferenceException e)
            {
                Logger.LogError("Error disposing of Target Mode Manager. Exception: " + e);
            }
        }

        /// <summary>
        /// Being async void, it returns to the event raiser at its first await, and callers cannot
        /// observe its exceptions. With targetModeShotGroup true it adds target tags and distances
        /// from the live manager; with false it rebuilds the active group's tags without any target
        /// tags.
        /// </summary>
        private async void CreateShotGroupTarget(bool targetModeShotGroup)
        {
            // Captured before anything changes. When editing, the edited shot is removed from its
            // old group here and added to the resulting group at the end.
            var editing = ServiceLocator.Instance.TargetModeManager is { IsEdit: true };
            
            if (editing && ShotMenu.CurrentlyEditedShot != null)
                _dataSystemFacade!.DeleteShot(ShotMenu.CurrentlyEditedShot, false);

            var configuration = new ShotGroupConfiguration.Configuration { Tags = new List<Tag>() };
            
            // Built once per initializer from the active group's name and color, then reused for
            // every later target tag.
            _viewModel!.newTagGroup ??= new SerializableTagGroup(_dataSource!.GetActiveShotGroup().Name, "",
                _dataSource.GetActiveShotGroup().Color);
            var tags = new List<Tag>();
            var targetModeManager = ServiceLocator.Instance.TargetModeManager;
            if (targetModeShotGroup)
            {
                targetModeManager ??= ServiceLocator.Instance.TargetModeManager;

                if (targetModeManager != null)
                {
                    // Tag text follows the display units: when distance isn't metric, the raw
                    // values go through UnitConversion.M2YDS. The configuration fields set below
                    // keep the raw values.
                    var distance = ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric()
                        ? targetModeManager.TargetData.targetDistance
                        : UnitConversion.M2YDS(targetModeManager.TargetData.targetDistance);
                    var min = ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric()
                        ? targetModeManager.TargetData.minimumTargetDistance
                        : UnitConversion.M2YDS(targetModeManager.TargetData.minimumTargetDistance);
                    var radius = targetModeManager.TargetData.targetRadius;
                    var carry = targetModeManager.TargetData.CarryMode;
                    var setStatic = targetModeManager.TargetData.isStaticMode;

                    configuration.IsTargetMode = true;

                    // Random mode tags show ranges. For example, min 100, distance 150 and
                    // percentage 10 give "Target 100-150" and "Radius 10-15", with the radius
                    // range derived from the converted distances. Static mode shows the single
                    // distance and the raw radius.
                    if (!setStatic)
                    {
                        tags.Add(new Tag($"Target {min}-{distance}", _viewModel.newTagGroup, false));
                        tags.Add(new Tag(
                            $"Radius {min * targetModeManager.TargetData.targetRadiusPercentage / 100}-{distance * targetModeManager.TargetData.targetRadiusPercentage / 100}",
                            _viewModel.newTagGroup, false));
                    }
                    else
                    {
                        tags.Add(new Tag($"Target {distance}", _viewModel.newTagGroup, false));
                        tags.Add(new Tag($"Radius {radius}", _viewModel.newTagGroup, false));
                    }

                    tags.Add(new Tag(carry, _viewModel.newTagGroup, false));

                    // TargetPosition and TargetMaxDistance both take targetDistance, the upper end
                    // of the random range.
                    configuration.TargetPosition = targetModeManager.TargetData.targetDistance;
                    configuration.TargetMinDistance = targetModeManager.TargetData.minimumTargetDistance;
                    configuration.TargetMaxDistance = targetModeManager.TargetData.targetDistance;
                    configuration.TargetModeRadius = targetModeManager.TargetData.targetRadius;
                    configuration.TargetModeRadiusPercentage = targetModeManager.TargetData.targetRadiusPercentage;
                    configuration.IsStaticTargetMode = setStatic;

                    // ClubName, Ball and BallType set here are overwritten from the resolved base
                    // group further down.
                    var selectedGroup = _dataSource.GetActiveShotGroup();
                    if (selectedGroup != null)
                    {
                        //if you've selected a shot group and you're creating target mode group, get info from that active group
                        configuration.ShotGroupName = selectedGroup.Name;
                        configuration.ClubName = selectedGroup.ClubName;
                        configuration.Ball = selectedGroup.Ball;
                        configuration.BallType = selectedGroup.BallType;
                    }
                }
            }

            var existingGroup = _dataSource.GetActiveShotGroup(); 
            // Counts all groups in the session, including empty ones; it is 0 when there is no
            // session.
            var shotGroupsCount = _dataSource.GetActiveSession() == null ? 0 : _dataSource.GetActiveSession().ShotGroups.Count;
            // Only groups holding at least one shot contribute their color, once each, to the
            // rotator's input.
            List<Color> colorsInUse = _dataSource.GetActiveSession().ShotGroups
                .Where(sg => sg.Shots != null && sg.Shots.Count > 0)
                .Select(sg => (Color)sg.Color)
                .Distinct()
                .ToList();
            
            // A copy, so removing target tags below leaves the active group's own tag list
            // untouched.
            configuration.Tags = new List<Tag>(existingGroup.Tags);

            // Matches are collected first and removed afterwards, because removing from a List
            // while iterating it with foreach throws.
            var targetModeTagsInGroup = new List<Tag>();
            foreach (Tag tag in configuration.Tags)
            {
                if (_targetModeTagKeyWords.Any(k =>
                        tag.name.Contains(k, StringComparison.OrdinalIgnoreCase)))
                {
                    targetModeTagsInGroup.Add(tag);
                }
            }

            foreach (var tag in targetModeTagsInGroup)
            {
                configuration.Tags.Remove(tag);
            }

            if (targetModeShotGroup)
            {
                configuration.Tags.AddRange(tags);
            }
            
            // Builds a full ShotGroup and attaches the session so the duplicate lookup can compare
            // it against existing groups.
            var groupToUse = ServiceLocator.Instance.ShotGroupConfiguration.ShotFromConfig(configuration);
                
            var session = _dataSource.GetActiveSession();
            groupToUse.Session = session;
            
            var isDupe = _dataSource.TryGetDuplicateShotGroup(groupToUse, out var existing);
            
            this.Log($"Check: duplicate? {isDupe}, ".AsBool()
                     + $"group count: {shotGroupsCount}, ".AsInt()
                     + $"activeGroup null? {existingGroup == null}, ".AsWarning()
                     + $"shot count: {existingGroup?.Shots.Count}, ".AsInt()
                     + $"activeGroup.IsTargetMode: {existingGroup?.IsTargetMode}, "
                     + $"_targetModeManager exists: {targetModeManager}".AsBool());

            // On a match, the matching group replaces the active group as the base for club, ball,
            // color and the target-mode checks below.
            if (isDupe)
            {
                // this can happen if you use the shot group menu to select the shot group you'd like to use for target mode
                // not the shot group that has selected shots in it
                // use that group instead
                existingGroup = existing!;
            }
            
            // The second duplicate check runs on the configuration itself. A match keeps that
            // group's color; otherwise the base group's color stands until a new group gets a
            // rotated color.
            configuration.ClubName = existingGroup.ClubName;
            configuration.Club = existingGroup.Club;
            configuration.Ball = existingGroup.Ball;
            configuration.BallType = existingGroup.BallType;
            isDupe = _dataSource.TryGetDuplicateShotGroup(configuration, out var target);
            configuration.Color = isDupe
                ? target!.Color
                : existingGroup.Color;

            // An empty base group that was in target mode is deleted before the handler moves on,
            // so abandoned target groups don't pile up.
            if (shotGroupsCount > 0 && existingGroup != null &&
                existingGroup.Shots.Count == 0 && existingGroup.IsTargetMode)
            {
                _dataSystemFacade!.DeleteShotGroup(existingGroup);
            }

            // Read from whatever manager exists at this moment; it is false when target mode is
            // off.
            configuration.CarryTargetMode = ServiceLocator.Instance.TargetModeManager != null
                                            && ServiceLocator.Instance.TargetModeManager.TargetData.isCarryMode;

            // With no match, a new group is created. It is marked as target mode only when both
            // the min distance and the radius are nonzero and a manager existed at the start. For
            // targetModeShotGroup false both stay 0, so IsTargetMode is false.
            if (!isDupe && existingGroup != null)
            {
                configuration.Color = _shotGroupColorRotator!.GetColorsUsingTheListOfExistingColors(colorsInUse,
                    shotGroupsCount);

                if (configuration.TargetMinDistance != 0f && configuration.TargetModeRadius != 0f)
                {
                    configuration.IsTargetMode = targetModeManager != null;
                }
                else
                {
                    configuration.IsTargetMode = false;
                }

                _currentShotGroup = await _dataSystemFacade!.CreateShotGroup(configuration);
            }
            else
            {
                // With a match, it switches to the base group if that group isn't already active,
                // or else to the second-check match. If neither applies, _currentShotGroup keeps
                // its previous value.
                if (_dataSource!.GetActiveShotGroup().Id != existingGroup!.Id)
                {
                    _dataSystemFacade!.SetActiveShotGroup(existingGroup);
                    _currentShotGroup = existingGroup;
                }
                else if (target != null)
                {
                    _dataSystemFacade!.SetActiveShotGroup(target);
                    _currentShotGroup = target;
                }
            }
            
            // Re-adds the shot deleted at the start of the handler, now to the resulting group.
            if (editing)
                await InsertShotIntoActiveGroup(_currentShotGroup!); 
            
            // The OnEdit callback receives the resulting group and a configuration whose
            // ShotGroupName carries that group's club name.
            configuration.ShotGroupName = _currentShotGroup.ClubName;
            _viewModel!.currentConfiguration?.OnEdit?.Invoke(_currentShotGroup, configuration);
        }

        /// <summary>
        /// Adds ShotMenu.CurrentlyEditedShot to _currentShotGroup, then raises
        /// OnNewShotGroupCloseEvent and returns the same shot.
        /// </summary>
        private async Task<PerformanceShot> InsertShotIntoActiveGroup(ShotGroup active)
        {
            await _dataSystemFacade!.AddShotToShotGroup(ShotMenu.CurrentlyEditedShot, _currentShotGroup!, true);
            EventManager.Instance.Invoke<OnNewShotGroupCloseEvent>();
            return ShotMenu.CurrentlyEditedShot;
        }

        /// <summary>
        /// Only records the flag on the view model; no group or manager data changes here.
        /// </summary>
        private void HandleTargetModeCarryTotalChange(bool usesCarry)
        {
            _viewModel!.useCarryTargetMode = usesCarry;
        }

        private void HandleTargetModeStaticRandomChange(bool usesStatic)
        {
            _viewModel!.useStaticTargetMode = usesStatic;
        }
        
        #endregion
        
        #region Public Methods
        #endregion

        #region Private Methods

        /// <summary>
        /// A null group is ignored. A group counts as target mode when TargetMinDistance and
        /// TargetModeRadius are both above 0. In that case the manager is created if needed and
        /// loaded with the group's settings. Otherwise target mode is stopped and the stop event is
        /// raised again. That event also reaches StopTargetMode through its subscription, where the
        /// slot is already empty.
        /// </summary>
        private void OnSelectTargetModeShotGroup(ShotGroup targetModeShotGroup)
        {
            if (targetModeShotGroup != null)
            {
                if (targetModeShotGroup.TargetMinDistance > 0 && targetModeShotGroup.TargetModeRadius > 0)
                {
                    _currentShotGroup = targetModeShotGroup;
                    StartTargetMode();
                    // StartTargetMode is expected to have filled the slot; a creation failure
                    // there is only logged.
                    ServiceLocator.Instance.TargetModeManager.SetNewDataHolder(_currentShotGroup);
                }
                else
                {
                    StopTargetMode(true);
                    EventManager.Instance.InvokeBool<OnTargetModeStop>(true);
                }
            }
        }
        
        /// <summary>
        /// Applies the same positive min-distance-and-radius rule to the selected shot's group.
        /// Deselecting a shot, or selecting a shot from a non-target group, stops target mode only
        /// when a manager is running.
        /// </summary>
        private void OnSelectShot(TargetModeShotData targetModeShotData)
        {
            if (targetModeShotData != null && targetModeShotData.Shot != null)
            {
                var targetModeManager = ServiceLocator.Instance.TargetModeManager;
                var shotGroup = targetModeShotData.Shot.ShotGroup;
                var isTargetMode = shotGroup.TargetMinDistance > 0 && shotGroup.TargetModeRadius > 0;
                if (targetModeShotData.IsSelected && isTargetMode)
                {
                    _currentShotGroup = shotGroup;
                    if (targetModeManager == null)
                    {
                        StartTargetMode();
                        targetModeManager = ServiceLocator.Instance.TargetModeManager;
                    }

                    targetModeManager.SetNewDataHolder(_currentShotGroup);
                }
                else
                {
                    if (targetModeManager != null)
                    {
                        StopTargetMode(true);
                        EventManager.Instance.InvokeBool<OnTargetModeStop>(true);
                    }
                }
            }
        }
        #endregion
    }
}
