/*
 * During Zenject injection, hands this component to InjectionCoordinator.InstallInterfaces with
 * true.
 */
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

public class InjectableMonoBehaviour : MonoBehaviour
{
    [Inject]
    void InjectInternal(InjectionCoordinator injectionCoordinator)
    {
        injectionCoordinator.InstallInterfaces(this, true);
    }
}
