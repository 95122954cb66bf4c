/*
 * Base for MonoBehaviours that redraw themselves when handed a shot-group comparison.
 */
using Zenlanix.DataStructures.Shot;
using UnityEngine;

public abstract class RenderingSystem : MonoBehaviour
{ 
    public abstract void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison);

}
