/*
 * Persisted club group of a performance session that owns its shot groups, called combos here,
 * with cascading database operations. It answers shot-tree queries: its children are the combos
 * and its parent is the session.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenlanix.DataStructures.Ball;
using SQLite;
using SQLiteNetExtensions.Attributes;

[System.Serializable]
public class ClubGroup : Zenlanix.ShotTree.IChildData, Zenlanix.ShotTree.IGroupData<ShotGroup>
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string Name { get; set; }

    [ForeignKey(typeof(PerformanceSession))] public int SessionForeignKey { get; set; }
    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)] public PerformanceSession Session { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public ObservableCollection<ShotGroup> Combos { get; set; } = new ObservableCollection<ShotGroup>();

    public int GetChildCount()
    {
        return Combos.Count;
    }
    
    /// <summary>
    /// Counts shots across every combo rather than combos: two combos of 3 and 5 shots give 8,
    /// while GetChildCount gives 2.
    /// </summary>
    public int GetTotalChildCount()
    {
        var shotCount = 0;
        foreach (var combo in Combos)
        {
            foreach (var shot in combo.Shots)
            {
                shotCount++;
            }
        }

        return shotCount;
    }

    public IEnumerable<ShotGroup> GetChildren() => Combos;

    public int GetId() => Id;

    public Zenlanix.ShotTree.IGroupData<Zenlanix.ShotTree.IChildData> GetParent() => Session;
}
