using System;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using UnityEngine;

/// <summary>
/// Base for every path tree node: holds its view model and event container and, when allowed, hands
/// a child event container to the child factory.
/// </summary>
public abstract class NodeController : MonoBehaviour
{
    /// <summary>
    /// The parent of the child nodes
    /// </summary>
    [SerializeField] protected Transform transformChildContainer;

    [SerializeField] protected bool insertChildren;

    /// <summary>
    /// A factory to construct child nodes
    /// </summary>
    [SerializeField] protected NodeGameObjectFactory childNodeGameObjectFactory;

    protected NodeViewModel nodeViewModel;

    /// <summary>
    /// Tells the Path Tree if it can construct a group
    /// </summary>
    [SerializeField] protected bool canConstructChildren = true;

    /// <summary>
    /// The transform of the child nodes
    /// </summary>
    protected Transform childNodesParentTransform;

    /// <summary>
    /// An event container to allow events to be passed through childNodes
    /// </summary>
    protected EventContainer eventContainer;

    /// <summary>
    /// Initialize the node for use
    /// </summary>
    /// <param name="model"></param>
    /// <param name="eventContainer"></param>
    public virtual void Initialize(NodeViewModel model, EventContainer eventContainer)
    {
        // This overload does not check the factory and leaves childNodesParentTransform unchanged.
        nodeViewModel = model ?? throw new ArgumentNullException("model was null on Initialize");
        this.eventContainer = eventContainer ?? throw new ArgumentNullException("eventContainer was null on Initialize");

        if (canConstructChildren)
        {
            var childEventContainer = ConstructChildEventContainer();

            childNodeGameObjectFactory.Initialize(childEventContainer);
        }
    }

    /// <summary>
    /// Initialize the node for use
    /// </summary>
    /// <param name="model"></param>
    /// <param name="childNodesParentTransform"></param>
    /// <param name="eventContainer"></param>
    public virtual void Initialize(NodeViewModel model, Transform childNodesParentTransform, EventContainer eventContainer)
    {
        // The fields are assigned before the null checks, so after a throw they hold the rejected
        // values.
        nodeViewModel = model;
        this.childNodesParentTransform = childNodesParentTransform;
        this.eventContainer = eventContainer;


        if (model == null)
        {
            throw new ArgumentNullException("model was null on Initialize");
        }


        if (eventContainer == null)
        {
            throw new ArgumentNullException("eventContainer was null on Initialize");
        }

        // Only nodes that build children need a factory; leaf prefabs must clear
        // canConstructChildren or Initialize throws.
        if (canConstructChildren && childNodeGameObjectFactory == null)
        {
            throw new ArgumentNullException("childNodeGameObjectFactory was null on Initialize");
        }

        if (canConstructChildren)
        {
            // The child container is built here during Initialize, so subclasses must have every
            // field it reads set before calling base.
            var childEventContainer = ConstructChildEventContainer();

            childNodeGameObjectFactory.Initialize(childEventContainer);
        }
    }

    public virtual void InsertChildren()
    {
        
    }

    /// <summary>
    /// Constructs the event containers for child nodes
    /// </summary>
    /// <returns></returns>
    protected abstract EventContainer ConstructChildEventContainer();
}
