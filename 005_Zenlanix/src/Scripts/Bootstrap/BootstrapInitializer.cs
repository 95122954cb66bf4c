// The Bootstrap scene's notice to IBootstrapActionHandler (SceneCoordinator, which then loads the app's scenes) once the scene's context has initialized.
using Zenject;

namespace Scripts.Bootstrap
{
    /// <summary>
    /// Runs with the context's other IInitializables, after every binding is built.
    /// </summary>
    public class BootstrapInitializer : IInitializable
    {
        private readonly IBootstrapActionHandler _bootstrapActionHandler;

        public BootstrapInitializer(IBootstrapActionHandler bootstrapActionHandler)
        {
            _bootstrapActionHandler = bootstrapActionHandler;
        }

        public void Initialize()
        {
            _bootstrapActionHandler.BootstrapInitialized();
        }
    }
}
