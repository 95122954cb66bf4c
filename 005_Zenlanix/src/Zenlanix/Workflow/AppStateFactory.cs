/*
 * Creates app workflow states by runtime type, letting the Zenject container build each instance
 * so its constructor dependencies are injected.
 */
using System;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenject;

namespace Zenlanix.Workflow
{
    public class AppStateFactory : PlaceholderFactory<Type, BaseAppState>
    {
        private DiContainer _container;

        public AppStateFactory(DiContainer container)
        {
            _container = container;
        }

        public override BaseAppState Create(Type type)
        {
            // The cast throws if the type does not derive from BaseAppState.
            return (BaseAppState)_container.Instantiate(type);
        }
    }
}
