/*
 * When Zenject injects an instance, the instance passes itself to
 * InjectionCoordinator.InstallInterfaces along with true.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools
{
    public class Injectable
    {
        [Inject]
        private void InjectInternal(InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.InstallInterfaces(this, true);
        }
    }
}
