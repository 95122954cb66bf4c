using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.UnitDisplay;

namespace Zenlanix.PathTree.EventContainers
{
    /// <summary>
    /// This is a event container. It will be inherited by other event classes to allow the
    /// tree to easily register and unregister from events and clean itself up. The parent event container will lay between the specific classes and the true data event
    /// splitters in the middle.  We want to sure up those data event splitters in order to allow new nodes to subscribe and unsubscribe with ease.  This
    /// parent event container cannot be garbage collected due to the need of having the children subscribe with ease.  Node event containers will inherit
    /// from this container.
    /// </summary>
    public class EventContainer
    {
        /// <summary>
        /// Signature that ShotParameterEventSetter raises when the selected parameter changes.
        /// </summary>
        public delegate void OnSetShotParameter( ShotParameter shotParameter );
        public delegate void ShotEventDelegate( PerformanceShot shot );

        protected NodeViewModel rootNodeViewModel;
        public ShotParameterEventSetter shotParameterEventSetter { get; private set; }
        /// <summary>
        /// Throws if the container was built without a setter, for example through the
        /// parameterless constructor.
        /// </summary>
        public ShotParameter currentShotParameter => shotParameterEventSetter.currentParameterSelection;

        /// <summary>
        /// Leaves the setter and root view model null, so the shot-parameter methods cannot be
        /// used.
        /// </summary>
        public EventContainer()
        {
        }

        public EventContainer( NodeViewModel rootNodeViewModel, ShotParameterEventSetter shotParameterEventSetter )
        {
            this.shotParameterEventSetter = shotParameterEventSetter;
            this.rootNodeViewModel = rootNodeViewModel;
        }

        /// <summary>
        /// Handles the transfer of event data from the parent container into the child.
        /// </summary>
        /// <param name="eventContainer"></param>
        public EventContainer( EventContainer eventContainer )
        {
            shotParameterEventSetter = eventContainer.shotParameterEventSetter;
            rootNodeViewModel = eventContainer.rootNodeViewModel;
        }

        /// <summary>
        /// Subscribes to the active manager of the facade passed in. Use the same facade when
        /// unsubscribing.
        /// </summary>
        public void SubscribeToOnActiveChange( PerformanceActiveDataTargetManager.OnActiveChanged callback, DataSystemFacade dataSystemFacade )
        {
            dataSystemFacade.ActiveManager.OnActive += callback;
        }

        public void UnsubscribeToOnActiveChange( PerformanceActiveDataTargetManager.OnActiveChanged callback, DataSystemFacade dataSystemFacade )
        {
            dataSystemFacade.ActiveManager.OnActive -= callback;
        }

        /// <summary>
        /// Subscribe to changes of the selected shot parameter in shotParameterEventSetter.
        /// </summary>
        /// <param name="callback"></param>
        public void SubscribeToOnShotParameterChange( OnSetShotParameter callback )
        {
            shotParameterEventSetter.OnShotParameterSet += callback;
        }

        public void UnsubscribeToOnShotParameterChange( OnSetShotParameter callback )
        {
            shotParameterEventSetter.OnShotParameterSet -= callback;
        }

        /// <summary>
        /// Subscribes to the comparison system resolved from the service locator at call time.
        /// </summary>
        public void SubscribeToOnComparisonOfShotGroups( ComparisonSystem.OnComparison callback )
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += callback;
        }

        public void UnsubscribeToOnComparisonOfShotGroups( ComparisonSystem.OnComparison callback )
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= callback;
        }

        /// <summary>
        /// DataManager.OnShotUpdated is static. Subscribers stay attached until they unsubscribe.
        /// </summary>
        public void SubscribeToOnShotUpdated( System.Action<PerformanceShot> callback )
        {
            DataManager.OnShotUpdated += callback;
        }

        public void UnsubscribeToOnShotUpdated( System.Action<PerformanceShot> callback )
        {
            DataManager.OnShotUpdated -= callback;
        }

        /// <summary>
        /// The callback receives the expanded and motion flags passed to InvokeExpansion.
        /// </summary>
        public void SubscribeToOnShotTreeExpansion(System.Action<bool, bool> callback)
        {
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += callback;
        }

        public void UnsubscribeToOnShotTreeExpansion(System.Action<bool, bool> callback)
        {
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= callback;
        }

        /// <summary>
        /// The suffix marks callbacks that may run off the main thread, so Unity objects should not
        /// be touched directly in them.
        /// </summary>
        public void SubscribeToOnShotDeleted_SecondaryThread( DataSystemFacade.OnShotDeletedDelegate callback, DataSystemFacade dataSystemFacade )
        {
            dataSystemFacade.OnShotDeleted += callback;
        }

        public void UnsubscribeToOnShotDeleted_SecondaryThread( DataSystemFacade.OnShotDeletedDelegate callback, DataSystemFacade dataSystemFacade )
        {
            dataSystemFacade.OnShotDeleted -= callback;
        }

        /// <summary>
        /// Same threading rule as for shot deletion.
        /// </summary>
        public void SubscribeToOnShotCreated_SecondaryThread( System.EventHandler<PerformanceShot> callback, DataSystemFacade dataSystemFacade )
        {
            dataSystemFacade.OnShotCreated += callback;
        }

        public void UnsubscribeToOnShotCreated_SecondaryThread( System.EventHandler<PerformanceShot> callback, DataSystemFacade dataSystemFacade )
        {
            dataSystemFacade.OnShotCreated -= callback;
        }
    }
}
