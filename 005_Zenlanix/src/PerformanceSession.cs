/*
 * Persisted session of performance shots that owns its shot groups with cascading database
 * operations and sits at the top of the shot tree. It can take the active player's name and
 * compares equal by session id, row id and player key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataSystem;
using SelmeDex;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using UnityEngine;

[System.Serializable]
public class PerformanceSession : Session<PerformanceSession, PerformanceShot>, Zenlanix.ShotTree.IGroupData<ShotGroup>
{
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public ObservableCollection<ShotGroup> ShotGroups { get; set; } = new ObservableCollection<ShotGroup>();

    [ObsoleteAttribute] public BaseNavigatorItem NavigatorItem;

    /// <summary>
    /// Overridden to put the foreign-key attribute for the player table on the inherited key.
    /// </summary>
    [ForeignKey(typeof(FsxLivePlayer<PerformanceSession, PerformanceShot>))]
    public override int PlayerForeignKey { get => base.PlayerForeignKey; set => base.PlayerForeignKey = value; }

    public int GetChildCount()
    {
        return ShotGroups.Count;
    }

    public IEnumerable<ShotGroup> GetChildren() => ShotGroups;
    public int GetId()
    {
        return Id;
    }
    
    /// <summary>
    /// With player info the name is first and last name joined by a space, so info with both names
    /// null gives a single space; without info it is playerName, and null becomes empty.
    /// </summary>
    public void SetNameToUser(DataSystemFacade dataSystemFacade)
    {
        var player = dataSystemFacade.GetActivePlayer();
        var name = player.Info != null ? $"{player.Info.FirstName} {player.Info.LastName}" : player.playerName;
        Name = name ?? "";
    }

    public override bool Equals(object obj)
    {
        if (obj != null)
        {
            var session = obj as PerformanceSession;

            if (session != null && session.SessionId == SessionId && session.Id == Id && session.PlayerForeignKey == PlayerForeignKey)
            {
                return true;
            }
        }

        return false;
    }
}
