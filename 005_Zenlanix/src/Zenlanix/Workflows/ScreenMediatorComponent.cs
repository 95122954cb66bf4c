/*
 * Awake calls Initialize, which builds a SyncMediator over the serialized canvas list. The
 * mediator is not stored, so each further Initialize call builds another.
 */
using System.Collections.Generic;
using Zenlanix.PLM;
using Zenlanix.Tools;
using SytaTra.Clients;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Workflows
{
    public class ScreenMediatorComponent: MonoBehaviour
    {
        [Header("Syncable Canvases [Display 1, 2]")]
        [SerializeField] private List< GameObject > playerSelectionCanvases = null;

        private void Awake() => Initialize();

        public void Initialize() => new SyncMediator( playerSelectionCanvases );
    }
}
