/*
 * Calls the virtual Initialize hook each time the SceneCoordinator reports that the scene named by
 * the serialized _sceneId has loaded. The subscription starts at injection and ends with this
 * component through AddTo. The coordinator's subject does not replay, so a load reported before
 * injection never reaches Initialize.
 */
using Zenlanix;
using Zenlanix.Tools;
using Zenlanix.Tools.Models;
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.Base
{
    public class SceneCoordinatorObserverBase : InjectableMonoBehaviour
    {
        private static System.Collections.IEnumerable AllScenesList => SceneId.ALL_SORTING_LAYERS;
        
        [SerializeField]
        private string _sceneId;

        
        private SceneCoordinator _sceneCoordinator;
        
        [Inject]
        private void Inject(SceneCoordinator sceneCoordinator)
        {
            _sceneCoordinator = sceneCoordinator;
            _sceneCoordinator.OnSceneLoadedObservable.Subscribe(OnSceneLoaded).AddTo(this);
        }

        private void OnSceneLoaded(SceneLoadModel model)
        {
            // Exact, case-sensitive string match; loads of every other scene are ignored.
            if (model.SceneId != _sceneId)
                return;
            
            Initialize();
        }

        protected virtual void Initialize()
        {
        }
    }
}
