// Static access to the app's page manager for components that are not injected (DefaultLayoutPageComponent).
namespace Zenlanix.UiManagment.Service
{
    /// <summary>
    /// Holds the page manager that was created last; UiManager registers itself here when it is
    /// built.
    /// </summary>
    public static class PagesController
    {
        public static IUiManager Instance { get; set; }
    }
}
