/*
 * Registers its Canvas with the injected CanvasCoordinator under the serialized id in Awake and
 * clears that id in OnDestroy, so other components can look the canvas up by id. Injection must
 * run before Awake.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.CanvasManagement
{
    public class CanvasController : MonoBehaviour
    {
        [SerializeField] string _id;
        [SerializeField] Canvas _canvas;

        CanvasCoordinator _canvasCoordinator;

        [Inject]
        void Inject(CanvasCoordinator canvasCoordinator)
        {
            _canvasCoordinator = canvasCoordinator;
        }

        void Awake()
        {
            _canvasCoordinator.AddCanvas(_id, _canvas);
        }

        void OnValidate()
        {
            // Editor validation fills _canvas from a Canvas on the same GameObject, leaving it
            // null if there is none.
            TryGetComponent(out _canvas);
        }

        void OnDestroy()
        {
            _canvasCoordinator.RemoveCanvas(_id);
        }
        
        static IEnumerable AllCanvasIds => CanvasIds.AllCanvasIds;
    }
}
