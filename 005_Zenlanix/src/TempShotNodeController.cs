/*
 * Rebuilds a list of shot node components whenever the comparison system reports shot groups to
 * compare. The data system facade is supplied through Zenject method injection. The list is
 * created in Start, at the same point as the event subscription. On each comparison, every
 * existing component is terminated, then every object is destroyed, then the list is cleared. The
 * active shot group from the facade is then passed to SetNewRows.
 */
using System.Collections.Generic;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class TempShotNodeController : MonoBehaviour
{
    [SerializeField] private GameObject prefabToSpawn;
    
    private List<ShotNodeComponent> shotComponents;
    private DataSystem.DataSystemFacade _dataSystemFacade;

    void Start() {
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleOnComparisonOfShotGroups;
        shotComponents = new List<ShotNodeComponent>();
    }

    [Inject]
    private void Constructor(DataSystem.DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }
    /// <summary>
    /// Uses the injected facade, so injection must have run before the first comparison event. All
    /// components are terminated before any of their objects is destroyed.
    /// </summary>
    private void HandleOnComparisonOfShotGroups(ShotGroupsForComparison args) {
        Logger.Log($"Rebuilding ShotList in {this}");
        if(shotComponents.Count > 0) {
            foreach (ShotNodeComponent c in shotComponents) {
                c.Terminate();
            }
            foreach (ShotNodeComponent c in shotComponents) {
                Destroy(c.gameObject);
            }
            shotComponents.Clear();
        }
        SetNewRows(_dataSystemFacade.GetActiveShotGroup());   
    }

    public void SetNewRows(ShotGroup group) {
    }
}
