/*
 * A Unity component base that is given an InjectionCoordinator through Zenject and asks it for a
 * UiManager through a callback. It then reports to that manager when the view is enabled or
 * destroyed, passing a key that subclasses can replace.
 */
using Zenlanix.UiManagment;
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.Components.Base
{
    public class ComponentViewBase : MonoBehaviour
    {
        protected UiManager blw;
        protected InjectionCoordinator _injectionCoordinator;
        protected string _viewKey = "PAView";

        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator)
        {
            _injectionCoordinator = injectionCoordinator;
            _injectionCoordinator.Inject<UiManager>(InternalInject);
        }

        private void InternalInject(UiManager uiManager)
        {
            blw = uiManager;
        }

        protected virtual void OnEnable()
        {
            // This relies on the coordinator callback having set blw before the object is enabled.
            blw.OnShowComponentView(_viewKey);
        }

        protected virtual void OnDestroy()
        {
            blw.OnHideComponentView(_viewKey);
        }
    }
}
