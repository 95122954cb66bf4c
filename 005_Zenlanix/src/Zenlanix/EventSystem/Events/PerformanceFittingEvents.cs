// The EventManager events of performance fitting. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class CreatePerformanceFittingSessionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class MaximizeSidebarAfterSfe : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnActivateGamerPerformanceFittingResultWorkflowEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnActivateGamerTestingWorkflowEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (FsxLivePlayer<PerformanceSession, PerformanceShot>).
    /// </summary>
    public class OnActivateQuestionnaireWorkflowEvent : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnCreateShotGroupForPFE : BaseEvent
    {
        /// <summary>The list of shot groups to build the tree from.</summary>
        public Action<object> shotGroupListEvent;

        public void InvokeShotGroupList(object shotGroups)
        {
            shotGroupListEvent?.Invoke(shotGroups);
        }
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnRecommendedClubSelected : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isOn).
    /// </summary>
    public class OnSetCompareModeSfe : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnSetGamerTestingDataEvent : BaseEvent
    {
        /// <summary>(shots, average shot data)</summary>
        public Action<object, object> gamerTestingEvent;

        public void InvokeGamerTestingEvent(object shots, object averageData)
        {
            gamerTestingEvent?.Invoke(shots, averageData);
        }
    }

    /// <summary>
    /// Channels: objectEvent (OptimalUiData).
    /// </summary>
    public class OnSetOptimalPerformanceFittingData : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isLocked).
    /// </summary>
    public class OnSwitchPFEMode : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnUpdateLicenseForPFE : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class RemoveOptimalShotEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (tileIndex).
    /// </summary>
    public class SelectGaugeTileOnSummary : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class SendRecommendationDataToFSXLiveServerEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isLaunchAngle).
    /// </summary>
    public class SetImprovementOpportunityEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class SetNextGaugeTileOnSummary : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class SetPreviousGaugeTileOnSummary : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class SimulatePerformanceFittingShot : BaseEvent
    {
        /// <summary>(shot data, optimal ui data)</summary>
        public Action<object, object> shotEvent;
    }
}
