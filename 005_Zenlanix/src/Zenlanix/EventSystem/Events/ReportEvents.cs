// The EventManager events of reports and analysis. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseAnalysisCanvasEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseReportsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnGenerateReportsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenAnalysisCanvasEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenReportsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isDone, isEnded, state).
    /// </summary>
    public class OnReportGenerationEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (reportType).
    /// </summary>
    public class UpdateReportTypeEvent : BaseEvent
    {
    }
}
