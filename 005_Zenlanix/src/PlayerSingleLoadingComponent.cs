/*
 * Shows this object's ViewComponent while waiting for an active-player change from the injected
 * DataSystemFacade. It hides the view on the first such change or on CancelLoading. Both paths
 * unsubscribe, so one wait ends after a single notification.
 */
using DataSystem;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

public class PlayerSingleLoadingComponent : MonoBehaviour
{
    private DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Zenject calls this after creating the component, and WaitForActivePlayerLoad needs the
    /// facade in place.
    /// </summary>
    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    public void WaitForActivePlayerLoad()
    {
        GetComponent<ViewComponent>().Show(isInstant: false);

        _dataSystemFacade.SubscribeToActiveChanges(OnActiveChanged);
    }

    private void OnActiveChanged(PerformanceAppActiveArgs args)
    {
        GetComponent<ViewComponent>();

        GetComponent<ViewComponent>().Hide(isInstant: false);

        _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveChanged);
    }
    
    private void CancelSuccessLoading()
    {
        CancelLoading(true);
    }   

    public void CancelLoading (bool isLoadingSuccess)
    {
        GetComponent<ViewComponent>();

        GetComponent<ViewComponent>().Hide(isInstant: false);

        _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveChanged);
    }
}
