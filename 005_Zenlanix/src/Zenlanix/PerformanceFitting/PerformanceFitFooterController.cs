/*
 * Exposes the footer's button host so that panels can place their Next buttons there.
 */
using Zenlanix.Extensions;
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitFooterController : MonoBehaviour
    {
        [SerializeField] private Transform _buttonHost;

        public Transform GetButtonHost()
        {
            return _buttonHost;
        }
        
        private void Awake()
        {
            this.HandleNullChecks(_buttonHost);
        }
    }
}
