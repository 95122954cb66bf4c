/*
 * Builds scene models through Zenject's DiContainer so that their constructor dependencies are
 * injected. It stamps the given scene id on the model and returns an observable that emits that
 * single model.
 */
using System;
using Zenlanix;
using UniRx;
using Zenject;

namespace Zenlanix.Tools.Models
{
    public class SceneModelFactory
    {
        private readonly DiContainer _container;

        public SceneModelFactory(DiContainer container)
        {
            _container = container;
        }
        
        public IObservable<T> CreateModel<T>(string sceneId) where T : SceneLoadModel
        {
            var model = _container.Instantiate<T>();
            model.SceneId = sceneId;
            return Observable.Return((T)Convert.ChangeType(model, typeof(T)));
        }
    }
}
