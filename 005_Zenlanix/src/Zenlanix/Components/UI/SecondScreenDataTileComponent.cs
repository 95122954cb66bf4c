using System;
using UnityEngine;

namespace Zenlanix.Components.UI
{
    public class SecondScreenDataTileComponent : OutsideClickComponent
    {
        [SerializeField]
        private GameObject canvas;

        [SerializeField]
        private GameObject component;

        /// <summary>
        /// When second screen objects get deactivated they should tell their parent to hide that canvas
        /// </summary>
        private void OnDisable()
        {
            // Only hides the canvas when the component itself was switched off, not when a parent
            // deactivation disabled it.
            if (!component.activeSelf)
            {
                try
                {
                    // Throws if canvas is unassigned or has no ViewComponent; the exception is
                    // logged rather than propagated out of OnDisable.
                    canvas.GetComponent<ViewComponent>().Hide(false);
                }
                catch (Exception x)
                {
                    Zenlanix.Tools.Logger.LogError($"Attempting to activate/deactivate {canvas}\n'Exception:{x.Message}'");
                }
            }
        }    
    }
}
