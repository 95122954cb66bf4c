/*
 * Base for UI Toolkit controllers that need the screen, theme and scene coordinators. Injection
 * stores all three and routes screen changes, scene activations and scene unloads to empty virtual
 * hooks for subclasses to override. The subscriptions end with this component through AddTo, and
 * because the coordinators' subjects do not replay, a controller created later misses earlier
 * events.
 */
using Zenlanix.Global.Settings;
using Zenlanix.Tools;
using Tools.Screens;
using UniRx;
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.Tools.UI.Base
{
    public class UITKControllerBase : UITKElementBase
    {
        private VisualElementStyleSheetSet _styleSheets;

        protected ScreenCoordinator _screenCoordinator;
        protected ThemeCoordinator _themeCoordinator;
        protected SceneCoordinator _sceneCoordinator;

        [Inject]
        private void InjectInternal(ScreenCoordinator screenCoordinator, ThemeCoordinator themeCoordinator, SceneCoordinator sceneCoordinator)
        {
            _screenCoordinator = screenCoordinator;
            _screenCoordinator.OnScreenChangeObservable.Subscribe(OnScreenChange).AddTo(this);

            _themeCoordinator = themeCoordinator;

            _sceneCoordinator = sceneCoordinator;
            _sceneCoordinator.OnSceneActivatedObservable.Subscribe(OnSceneActivated).AddTo(this);
            _sceneCoordinator.OnSceneUnloadedObservable.Subscribe(OnSceneUnloaded).AddTo(this);
        }

        protected virtual void Awake()
        {
            base.Awake();
        }

        protected virtual void OnScreenChange(ScreenProperties properties)
        {
        }
        
        protected virtual void OnSceneActivated(SceneLoadModel model)
        {
        }

        protected virtual void OnSceneUnloaded(string sceneId)
        {
        }
    }
}
