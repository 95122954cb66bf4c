namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class CreateSessionRequest.
    /// </summary>
    /// <seealso cref="PerformanceSessionModel" />
    public sealed class CreateSessionRequest : PerformanceSessionModel
    {
    }
}
