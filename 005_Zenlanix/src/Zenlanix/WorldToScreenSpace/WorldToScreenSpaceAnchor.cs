/*
 * Registers scene objects as world-space anchors for screen-space UI. When an anchor wakes, it
 * stores itself in the injected controller under its serialized link and announces that link
 * through OnWorldToScreenSpaceAnchorAddedEvent. UI elements on the same link use this event to
 * begin following the anchor. The factory creates anchors from a prefab through the Zenject
 * container so injection runs on the new instance.
 */
using UnityEngine;
using Zenject;
using Zenlanix.EventSystem;

namespace Zenlanix.WorldToScreenSpace
{
    public class WorldToScreenSpaceAnchor : MonoBehaviour
    {
        private WorldToScreenSpaceController _worldToScreenSpaceController = null;

        [SerializeField] 
        private WorldToScreenSpaceController.Link _link = default;

        //--------------------------------------------------
        //INIT
        //--------------------------------------------------

        [Inject]
        private void Constructor(WorldToScreenSpaceController worldToScreenSpaceController)
        {
            // Awake uses the controller stored here, so injection has to happen before Awake.
            _worldToScreenSpaceController = worldToScreenSpaceController;
        }

        //UNITY-LIFECYCLE
        private void Awake()
        {
            _worldToScreenSpaceController.UpdateAnchorDict(_link, this);
            // The link is sent as a boxed object, and listeners cast it back to Link.
            EventManager.Instance.InvokeObject<OnWorldToScreenSpaceAnchorAddedEvent>(_link);
        }
    }

    public class WorldToScreenSpaceAnchorFactory : PlaceholderFactory<GameObject, Transform, WorldToScreenSpaceAnchor>
    {
        //----------------------------------------
        //INIT
        //----------------------------------------
        #region INIT

        private DiContainer _container;

        //Constructor
        public WorldToScreenSpaceAnchorFactory(DiContainer container)
        {
            _container = container;
        }

        #endregion

        //----------------------------------------
        //FACTORY CREATE
        //----------------------------------------
        #region FACTORY CREATE

        //Create
        public override WorldToScreenSpaceAnchor Create(GameObject prefab, Transform parent)
        {
            // Instantiating through the container injects the anchor's dependencies and parents it
            // under the given transform.
            return _container.InstantiatePrefabForComponent<WorldToScreenSpaceAnchor>(prefab, parent);
        }

        #endregion
    }
}
