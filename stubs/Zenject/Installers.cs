// Stand-in for Zenject: installers (MonoInstaller), the lifecycle interfaces and the kernel and scene context that run them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface IInitializable { void Initialize(); }

    public interface ITickable { void Tick(); }

    /// <summary>An installer that sits on a GameObject (a scene or a prefab); its InstallBindings adds bindings to Container.</summary>
    public class MonoInstaller : MonoBehaviour
    {
        protected internal DiContainer Container { get; internal set; }

        public virtual void InstallBindings() { }
    }

    /// <summary>
    /// Hidden component on a context's GameObject: ticks the container's ITickables each Update,
    /// and disposes its IDisposables when the GameObject is destroyed.
    /// </summary>
    public sealed class ZenjectKernel : MonoBehaviour
    {
        DiContainer _container;
        List<ITickable> _tickables = new List<ITickable>();
        List<IDisposable> _disposables = new List<IDisposable>();

        internal DiContainer Container
        {
            get => _container;
            set
            {
                _container = value;
                _tickables = value.ResolveLocal(typeof(ITickable)).Distinct().Cast<ITickable>().ToList();
                _disposables = value.ResolveLocal(typeof(IDisposable)).Distinct().Cast<IDisposable>().ToList();
            }
        }

        void Update()
        {
            foreach (var t in _tickables.ToArray()) t.Tick();
        }

        void OnDestroy()
        {
            var disposables = _disposables;
            _disposables = new List<IDisposable>();
            _tickables.Clear();
            foreach (var d in disposables) d.Dispose();
        }
    }

    /// <summary>
    /// A scene's context: Run builds the container, runs Installers, injects the scene's MonoBehaviours, builds NonLazy bindings,
    /// initializes the IInitializables and leaves a kernel on this GameObject for the frame loop.
    /// </summary>
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public bool HasRun => Container != null;

        public void Run() => Run(null);

        /// <summary>Runs with a parent container (a project-wide one), or none.</summary>
        public void Run(DiContainer parent)
        {
            if (HasRun) throw new ZenjectException("SceneContext has already run");
            Container = parent != null ? parent.CreateSubContainer() : new DiContainer();
            Container.Bind<SceneContext>().FromInstance(this);
            Container.RunInstallers(Installers.Where(i => i != null));
            foreach (var mb in FindObjectsOfType<MonoBehaviour>(true))
                if (!(mb is MonoInstaller) && !(mb is ZenjectKernel)) Container.InjectGameObject(mb.gameObject);
            Container.Start(gameObject);
            Container.Initialize();
        }
    }
}
