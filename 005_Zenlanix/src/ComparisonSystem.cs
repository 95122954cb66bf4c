/*
 * Keeps the set of shot groups and sessions chosen for comparison and rebuilds the comparison set
 * from them. Session and group toggles change two hash sets, and Recalculate turns the enabled
 * groups and the active shot into a new Current, which it pushes through the observable. A handler
 * then passes a set back through SetCurrentShotGroupsForComparisionData, which replaces Current
 * and raises the OnComparisonOfShotGroups event. GetLargestOffline reads whatever Current holds at
 * the time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSXMath;
using Zenlanix;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Repositories;
using UniRx;

public class ComparisonSystem : IComparisonSystem, Zenlanix.Repositories.ISessionDAComparisonActionHandler, IComparisonEmittor
{
  public ShotGroupDataModel.ShotGroupsForComparison Current { get; set; }

  public delegate void OnComparison(ShotGroupDataModel.ShotGroupsForComparison args);

  public event OnComparison OnComparisonOfShotGroups;
  public IObservable<ShotGroupDataModel.ShotGroupsForComparison> OnComparisonOfShotGroupsObservable => _onComparisonOfShotGroupsSubject.AsObservable();

  /// <summary>
  /// Sessions switched on as a whole; membership here decides whether disabling a session strips
  /// its groups or only clears the active shot.
  /// </summary>
  private HashSet<PerformanceSession> enabledSessions = new HashSet<PerformanceSession>();
  /// <summary>
  /// Groups fed into Recalculate; a HashSet, so enabling a group twice keeps one entry.
  /// </summary>
  private HashSet<ShotGroup> enabledShotGroups = new HashSet<ShotGroup>();
  private DataSystem.DataSystemFacade _dataSystemFacade;
  private bool RequestListGenerate = false;
  private bool debug = false;
  private Subject<ShotGroupDataModel.ShotGroupsForComparison> _onComparisonOfShotGroupsSubject = new();

  /// <summary>
  /// Deleted groups and unloaded sessions are dropped through these handlers, so the sets do not
  /// keep removed data.
  /// </summary>
  public ComparisonSystem(DataSystem.DataSystemFacade _dataSystemFacade)
  {
    this._dataSystemFacade = _dataSystemFacade;
    _dataSystemFacade.OnGroupDeleted += HandleOnGroupDeleted;
    ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleOnSessionUnloaded;
  }

  private void HandleOnSessionUnloaded(PerformanceSession session)
  {
    SetSessionEnabledForComparison(session, false);
  }

  private void HandleOnGroupDeleted(ShotGroup group)
  {
    SetEnabledForComparison(group, false);
  }

  /// <summary>
  /// Only edits the set and does not call Recalculate, so Current stays stale until a caller
  /// recalculates.
  /// </summary>
  public void SetEnabledForComparison(ShotGroup shotGroup, bool isEnabled)
  {
    if (isEnabled)
    {
      enabledShotGroups.Add(shotGroup);
    }
    else
    {
      if (enabledShotGroups.Contains(shotGroup))
        enabledShotGroups.Remove(shotGroup);
    }
  }

  public void SetEnabledForComparison(Predicate<ShotGroup> shotGroupPredicate, bool isEnabled)
  {
    // The set is copied to a list first because matching groups are removed from it inside the
    // loop.
    foreach (var shotGroup in enabledShotGroups.ToList())
    {
      if (shotGroupPredicate(shotGroup))
        SetEnabledForComparison(shotGroup, false);
    }
  }

  /// <summary>
  /// Enabling adds the session and every one of its shot groups; disabling an enabled session
  /// removes it and each group whose Session is that session. Every path ends in Recalculate.
  /// </summary>
  public void SetSessionEnabledForComparison(PerformanceSession session, bool isEnabled)
  {
    if (isEnabled)
    {
      enabledSessions.Add(session);
      session.ShotGroups.ToList()
        .ForEach(delegate(ShotGroup clubGroup) { enabledShotGroups.Add(clubGroup); });
    }
    else
    {
      if (enabledSessions.Contains(session))
      {
        enabledSessions.Remove(session);
        enabledShotGroups.RemoveWhere((shotGroup) => shotGroup.Session == session);
      }
      else
      {
        // For a session that was not enabled, this clears the active shot if it belongs to that
        // session; it reads Current.SelectedShot only when Current is set.
        if (session != null && Current != null && session.Shots.Count > 0 && session.Shots.Contains(Current.SelectedShot.Shot))
          _dataSystemFacade.SetActiveShot(null);
      }
    }

    Recalculate();
  }

  /// <returns>
  /// True if the session is active for the comparison
  /// </returns>
  public bool IsSessionEnabled(PerformanceSession session)
  {
    return enabledSessions.Contains(session);
  }

  /// <summary>
  /// Rebuilds the comparison set from the enabled shot groups, with the active shot as the
  /// selected one, and hands it to the listeners of the observable (the session data aggregator,
  /// which marks those groups comparable and passes its own set back as Current).
  /// </summary>
  public void Recalculate()
  {
    var shotGroups = enabledShotGroups.ToList();
    var activeShot = _dataSystemFacade.GetActiveShot();
    Current = new ShotGroupDataModel.ShotGroupsForComparison
    {
      ShotGroups = shotGroups,
      ShotCount = shotGroups.Sum(shotGroup => shotGroup.Shots?.Count ?? 0),
      SelectedShot = new ShotGroupDataModel.SelectedShot { Shot = activeShot, ShotIndex = activeShot?.ShotNumber ?? 0 }
    };
    Debug($"Recalculated: {Current}");
    _onComparisonOfShotGroupsSubject.OnNext(Current);
  }

  private void Debug(string message)
  {
    if (debug)
      Zenlanix.Tools.Logger.Log(message);
  }

  /// <summary>
  /// Returns the offline distance of largest magnitude over the shots of Current's groups whose
  /// Enabled flag is set, keeping its sign; 0 when Current is null or no group is enabled.
  /// </summary>
  public float GetLargestOffline()
  {
    if (Current == null)
      return 0;

    var enabled = Current.ShotGroups.Where(x => x.Enabled).ToArray();

    if (enabled.Length == 0)
      return 0;

    float offLargest = 0;
    foreach (var x in enabled)
    {
      for (int s = 0; s < x.Shots.Count; s++)
      {
        // Each value is multiplied by UnitLibrary.YDSConversionValue before comparing.
        var offF = x.Shots[s].BallData.FlightOfflineDistance_M * UnitLibrary.YDSConversionValue;

        // Compares absolute values but stores the signed one: shots at -12 and 8 give -12.
        if (Math.Abs(offLargest) < Math.Abs(offF))
          offLargest = offF;
      }
    }

    return offLargest;
  }

  /// <summary>
  /// Current is replaced before the event fires, so handlers that read Current see the set just
  /// passed in.
  /// </summary>
  void ISessionDAComparisonActionHandler.SetCurrentShotGroupsForComparisionData(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
  {
    Current = shotGroupsForComparison;
    // The event call runs inside the observable's subscribe body, which UniRx runs when Subscribe
    // is called here.
    Observable.Create<Unit>(observer =>
    {
      OnComparisonOfShotGroups?.Invoke(Current);
      observer.OnCompleted();
      return Disposable.Empty;
    }).ObserveOnMainThread().Subscribe();
  }
}
