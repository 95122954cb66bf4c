/*
 * Carries the active player, session, shot group and shot for active-change notifications, plus
 * the previously active set. Each constructor fills the shot group differently, so the choice of
 * constructor decides how it is derived. UpdateActives moves the current actives into the inactive
 * fields before copying new ones in, which lets listeners detect a player switch.
 */
using SelmeDex;
using System.Linq;
using System;
using Zenlanix;

public class PerformanceAppActiveArgs : OnActiveChangedArgs<PerformanceSession, PerformanceShot>
{
    public ShotGroup ActiveShotGroup;
    public PerformanceSession InactiveSession;
    public ShotGroup InactiveShotGroup;
    public PerformanceShot InactiveShot;
    public FsxLivePlayer<PerformanceSession, PerformanceShot> InactivePlayer;

    /// <summary>
    /// Copies only the active fields; the inactive fields stay unset.
    /// </summary>
    public PerformanceAppActiveArgs(PerformanceAppActiveArgs args):base(args) {
        ActiveShot = args.ActiveShot;
        ActiveShotGroup = args.ActiveShotGroup;
        ActiveSession = args.ActiveSession;
        ActivePlayer = args.ActivePlayer;
        TriggeredBy = args.TriggeredBy;
    }
    /// <summary>
    /// Must run before the actives are overwritten, since the inactive fields are read from them.
    /// </summary>
    public void UpdateActives(PerformanceAppActiveArgs args)
    {
        InactiveSession = ActiveSession;
        InactiveShotGroup = ActiveShotGroup;
        InactiveShot = ActiveShot;
        InactivePlayer = ActivePlayer;

        ActiveShot = args.ActiveShot;
        ActiveShotGroup = args.ActiveShotGroup;
        ActiveSession = args.ActiveSession;
        ActivePlayer = args.ActivePlayer;
        TriggeredBy = args.TriggeredBy;
    }


    public PerformanceAppActiveArgs(OnActiveChangedArgs<PerformanceSession, PerformanceShot> args)
       : base(args)
    {
        // The group is derived from the kind of object that triggered the change. A shot trigger
        // needs a non-null ActiveShot. A session trigger prefers the session's last group over the
        // shot's group when the session has any groups.
        if(args.TriggeredBy == typeof(PerformanceShot))
        {
            ActiveShotGroup = ActiveShot.ShotGroup;
        } else if (args.TriggeredBy == typeof(PerformanceSession)) {
            if (args.ActiveShot != null) ActiveShotGroup = ActiveShot.ShotGroup;
            if (args.ActiveSession.ShotGroups.Count > 0)
            {
                ActiveShotGroup = ActiveSession.ShotGroups.Last();
            }
        }
        else if (args.TriggeredBy == typeof(ShotGroup))
        {
            ActiveShotGroup = args.ActiveShot.ShotGroup;
        }
    }
    /// <summary>
    /// The shot group is always the last one in the session, or is left unset when the session is
    /// null or has no groups.
    /// </summary>
    public PerformanceAppActiveArgs(FsxLivePlayer<PerformanceSession, PerformanceShot> activePlayer, PerformanceSession activeSession, PerformanceShot activeShot, Type triggeredBy)
        : base(activePlayer, activeSession, activeShot, triggeredBy)
    {
        ActivePlayer = activePlayer;
        ActiveSession = activeSession;
        if (activeSession != null && activeSession.ShotGroups.Count > 0)
        {
            ActiveShotGroup = activeSession.ShotGroups.Last();
        }
        ActiveShot = activeShot;
        TriggeredBy = triggeredBy;
    }

    public PerformanceAppActiveArgs(FsxLivePlayer<PerformanceSession, PerformanceShot> activePlayer, PerformanceSession activeSession, ShotGroup activeShotGroup, PerformanceShot activeShot, Type triggeredBy)
        : base(activePlayer, activeSession, activeShot, triggeredBy)
    {
        ActivePlayer = activePlayer;
        ActiveSession = activeSession;
        ActiveShot = activeShot;
        ActiveShotGroup = activeShotGroup;
        TriggeredBy = triggeredBy;
    }

    public PerformanceAppActiveArgs(PerformanceShot shot)
        : base(shot)
    {
        ActiveShot = shot;
    }

    /// <summary>
    /// Uses the group's session as the base and marks the change as group-triggered.
    /// </summary>
    public PerformanceAppActiveArgs(ShotGroup group)
        : base(group.Session)
    {
        ActiveShotGroup = group;
        TriggeredBy = typeof(ShotGroup);
    }

    /// <summary>
    /// Picks the session's last group and that group's last shot. Each one is set to null when it
    /// is missing, and both are null when the session itself is null.
    /// </summary>
    public PerformanceAppActiveArgs(PerformanceSession session)
        : base(session)
    {
        ActiveSession = session;
        if (ActiveSession != null)
        {
            if (session.ShotGroups.Count > 0)
            {
                var lastGroup = session.ShotGroups.Last();
                ActiveShotGroup = lastGroup;
                if (lastGroup.Shots.Count > 0)
                {
                    ActiveShot = session.ShotGroups.Last().Shots.Last();
                }
                else
                {
                    ActiveShot = null;
                }
            }
            else
            {
                ActiveShotGroup = null;
                ActiveShot = null;
            }
        }
        else
        {
            ActiveShotGroup = null;
            ActiveShot = null;
        }
    }

    public PerformanceAppActiveArgs(PerformanceSession session, PerformanceShot shot, Type triggeredBy)
        : base(session, shot, triggeredBy)
    {
        ActiveSession = session;
        ActiveShot = shot;
        TriggeredBy = triggeredBy;
    }

    public PerformanceAppActiveArgs(PerformanceSession session, ShotGroup group, PerformanceShot shot, Type triggeredBy)
       : base(session, shot, triggeredBy)
    {
        ActiveSession = session;
        ActiveShotGroup = group;
        ActiveShot = shot;
        TriggeredBy = triggeredBy;
    }

    /// <summary>
    /// The player is shown by full name when Info exists; otherwise by ID if the username is empty,
    /// else by username.
    /// </summary>
    public override string ToString()
    {
        return "ACTIVE ARGS:-Player="
            + (ActivePlayer != null ?
             ActivePlayer.Info != null ?
                ActivePlayer.Info.FullName : ActivePlayer.FSXLiveUsername == string.Empty ?
                 ActivePlayer.ID.ToString() : ActivePlayer.FSXLiveUsername : "null")
            + " | -Session="
            + (ActiveSession != null ? ActiveSession.Id.ToString() : "null")
            + " | -ShotGroup="
            + (ActiveShotGroup != null ? ActiveShotGroup.Name : "null")
            + " | -Shot="
            + (ActiveShot != null ? ActiveShot.ShotNumber.ToString() : "null")
            +" | "

        ;
    }
}
