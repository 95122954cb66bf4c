// The description of one scene load that SceneCoordinator carries out (SceneCoordinator, SceneModelFactory, the scene models).
using System;
using UniRx;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Which scene to load and how. The app's scenes are loaded next to each other, so loads are
    /// additive unless LoadAsAdditive is cleared. The load is reported once the model signals that
    /// it is initialized; the base model signals as soon as Initialize is called.
    /// </summary>
    public class SceneLoadModel
    {
        public string SceneId { get; set; }

        public bool SetActive { get; set; }

        public bool LoadAsAdditive { get; set; } = true;

        public bool WaitForInitialization { get; set; } = true;

        public IObservable<bool> OnInitializedObservable => _onInitializedSubject.AsObservable();

        protected Subject<bool> _onInitializedSubject = new Subject<bool>();

        public virtual void Initialize()
        {
            _onInitializedSubject.OnNext(true);
        }
    }
}
