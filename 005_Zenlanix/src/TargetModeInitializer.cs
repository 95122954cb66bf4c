/*
 * Creates and tears down the TargetModeManager held on the service locator in response to global
 * events. A target-mode start event builds a manager if none exists, while a stop event or the end
 * of a session disposes the current one and clears the reference. Handlers are attached in the
 * constructor and detached only in Dispose, so the owner must call Dispose to stop these
 * reactions.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.CameraManagment;
using Zenlanix.Tools;
using Zenlanix.WorldToScreenSpace;

public class TargetModeInitializer : System.IDisposable
{
    private ServiceLocator _serviceLocator;
    private readonly CamerasController _camerasController;
    private readonly WorldToScreenSpaceAnchorFactory _worldToScreenSpaceAnchorFactory;


    public TargetModeInitializer(CamerasController camerasController, WorldToScreenSpaceAnchorFactory worldToScreenSpaceAnchorFactory)
    {
        _camerasController = camerasController;
        EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent += StartTargetMode;
        EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent += StopTargetMode;
        EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += EndSession;
        _worldToScreenSpaceAnchorFactory = worldToScreenSpaceAnchorFactory;
    }

    public void Dispose()
    {
        try
        {
            EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent -= StartTargetMode;
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent -= StopTargetMode;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= EndSession;
        }
        catch (System.Exception e)
        {
            Logger.LogError("Cannot dispose of TargetModeInitializer. Exception code: " + e, Logger.LogPrefixEnum.App);
        }
    }

    private void StartTargetMode()
    {
        try
        {
            // Only one manager exists at a time, so a start event that arrives while one is active
            // is ignored.
            if (ServiceLocator.Instance.TargetModeManager != null)
            {
                return;
            }
            var serviceLocator = ServiceLocator.Instance;
            var eventManager = EventManager.Instance;
            // The manager receives the locator's view data factory and data manager, plus the
            // camera controller and anchor factory that were given to this initializer.
            serviceLocator.TargetModeManager = new Zenlanix.Components.TargetPractice.TargetModeManager(serviceLocator, serviceLocator.ViewDataFactory, serviceLocator.DataManager, eventManager, _camerasController, _worldToScreenSpaceAnchorFactory);
        }
        catch (System.NullReferenceException e)
        {
            Logger.LogError("Error creating Target Mode Manager. Exception: " + e, Logger.LogPrefixEnum.App);
        }
    }

    private void EndSession()
    {
        // Ending a session reuses the stop path and passes false for calledFromOutsideTargetMode.
        StopTargetMode(false);
    }

    private void StopTargetMode(bool calledFromOutsideTargetMode)
    {
        try
        {
            var serviceLocator = ServiceLocator.Instance;
            if (serviceLocator.TargetModeManager != null)
            {
                serviceLocator.TargetModeManager?.Dispose(calledFromOutsideTargetMode);
                // Clearing the reference after disposal lets the next start event create a fresh
                // manager.
                serviceLocator.TargetModeManager = null;
            }
        }
        catch (System.NullReferenceException e)
        {
            Logger.LogError("Error disposing of Target Mode Manager. Exception: " + e, Logger.LogPrefixEnum.App);
        }
    }
}
