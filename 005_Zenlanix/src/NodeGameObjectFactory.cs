/*
 * Builds the Unity objects behind tree nodes: a node row whose NodeComponent is bound to its view
 * model and, where needed, a child-container object whose transform is handed to the row's
 * NodeController. Zenject supplies the component factory through method injection. Initialize must
 * supply the shared event container before any controller is set up, because both controller paths
 * pass it on. A caller creates the row first, then passes that row to one of the two controller
 * methods, depending on whether the node needs a child container.
 */
using Zenlanix;
using Zenlanix.PathTree;
using Zenlanix.PathTree.ViewModel;
using System;
using UnityEngine;
using Zenject;

public class NodeGameObjectFactory : MonoBehaviour
{
    [SerializeField] GameObject prefabNode = null!;
    [SerializeField] GameObject prefabChildContainer = null!;

    /// <summary>
    /// Stays null until Initialize runs, so controllers initialized before then receive null.
    /// </summary>
    Zenlanix.PathTree.EventContainers.EventContainer eventContainer = default!;

    NodeComponentFactory nodeComponentFactory = default!;
    NodeControllerFactory nodeControllerFactory = default!;

    /// <summary>
    /// Zenject method injection; the stored factories stay null until the container injects this
    /// object.
    /// </summary>
    [Inject]
    void Constructor(NodeComponentFactory nodeComponentFactory, NodeControllerFactory nodeControllerFactory)
    {
        this.nodeComponentFactory = nodeComponentFactory;
        this.nodeControllerFactory = nodeControllerFactory;
    }

    private void Awake()
    {
        if(prefabNode == null) 
            throw new ArgumentNullException("prefabNode was null on Awake");
    }

    public void Initialize(Zenlanix.PathTree.EventContainers.EventContainer eventContainer)
    {
        if(eventContainer == null)
            throw new ArgumentNullException("eventContainer was null on Initialize!");

        this.eventContainer = eventContainer;
    }

    public GameObject InstantiateNodeGameObject(NodeViewModel nodeViewModel, Transform parentTransform)
    {
        if(nodeViewModel == null)
            throw new ArgumentNullException("nodeViewModel was null!");

        if(parentTransform == null)
            throw new ArgumentNullException("parentTransform was null!");


        // Going through the DiContainer fills injected fields on the prefab's components. The
        // factory returns null when the prefab has no NodeComponent, and the check below turns
        // that into an exception.
        NodeComponent nodeComponent = nodeComponentFactory.Create(prefabNode, parentTransform);

        if (nodeComponent == null)
            throw new NullReferenceException($"GameObject instantiated with {nameof(prefabNode)} does not have script attached: {nameof(NodeComponent)}");

        nodeComponent.Initialize(nodeViewModel);

        return nodeComponent.gameObject;
    }

    public Transform InstantiateChildContainerGameObject(NodeViewModel nodeViewModel, GameObject nodeGameObject, Transform parentTransform)
    {
        if(nodeViewModel == null)
            throw new ArgumentNullException("nodeViewModel was null!");

        if(parentTransform == null)
            throw new ArgumentNullException("parentTransform was null!");

        if(nodeGameObject == null)
            throw new ArgumentNullException("nodeGameObject was null!");

        // The container is made with plain Instantiate, so unlike the row it gets no injection. It
        // is placed under parentTransform, not inside the row object.
        GameObject childContainerGameObject = Instantiate(prefabChildContainer, parentTransform);
        NodeController nodeController = nodeGameObject.GetComponent<NodeController>();
 
        if (nodeController == null)
            throw new NullReferenceException($"GameObject instantiated with {nameof(prefabChildContainer)} does not have script attached: {nameof(NodeController)}");

        // The controller gets the container's transform and the shared event container; the same
        // transform is also returned to the caller.
        nodeController.Initialize(nodeViewModel, childContainerGameObject.transform, eventContainer);

        return childContainerGameObject.transform;
    }

    public void InitializeNodeController(NodeViewModel nodeViewModel, GameObject nodeGameObject, Transform parentTransform)
    {
        if (nodeViewModel == null)
            throw new ArgumentNullException("nodeViewModel was null!");

        if (parentTransform == null)
            throw new ArgumentNullException("parentTransform was null!");

        if (nodeGameObject == null)
            throw new ArgumentNullException("nodeGameObject was null!");

        NodeController nodeController = nodeGameObject.GetComponent<NodeController>();

        if (nodeController == null)
            throw new NullReferenceException($"GameObject instantiated with {nameof(prefabChildContainer)} does not have script attached: {nameof(NodeController)}");

        // Uses the controller overload without a container transform; parentTransform is only
        // null-checked here.
        nodeController.Initialize(nodeViewModel, eventContainer);
    }

    /// <summary>
    /// Overrides Zenject's default creation so the given prefab is instantiated through the
    /// container under the given parent, with injection into the new object.
    /// </summary>
    public class NodeComponentFactory : PlaceholderFactory<GameObject, Transform, NodeComponent> 
    {
        DiContainer _container;
        public NodeComponentFactory(DiContainer container)
        {
            _container = container;
        }

        public override NodeComponent Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent).GetComponent<NodeComponent>();
        }
    }

    /// <summary>
    /// Same pattern as above, but it returns the new GameObject itself rather than a component on
    /// it.
    /// </summary>
    public class NodeControllerFactory : PlaceholderFactory<GameObject, Transform, GameObject>
    {
        DiContainer _container;
        public NodeControllerFactory(DiContainer container)
        {
            _container = container;
        }

        public override GameObject Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent);
        }
    }
}
