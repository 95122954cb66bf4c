/*
 * Binds the SelmeDex client base to PerformanceSession and PerformanceShot data. The constructors
 * without caller arguments pass fixed caller, channel, version and GUID values, using WebAPI when
 * no target manager is given and WebSocket with one. The other constructors forward every argument
 * unchanged.
 */
using DataSystem;
using SelmeDex;
using Apis = SelmeDex.Apis;

public class PerformanceFsxClient : SelmeDex.SelmeDex<PerformanceSession, PerformanceShot>
{
    public PerformanceFsxClient() : base("Performance2020", "0", "1", "00000000-0000-0000-0000-000000000000", Apis.ZenlanixApiType.WebAPI) {}

    public PerformanceFsxClient(string callerApplication, string connectionChannel, string softwareVersion,
        string ApplicationGUID, Apis.ZenlanixApiType type) : base(callerApplication, connectionChannel, softwareVersion, ApplicationGUID, type) {}

    public PerformanceFsxClient(string callerApplication, string connectionChannel, string softwareVersion,
        string ApplicationGUID, Apis.ZenlanixApiType type, PerformanceActiveDataTargetManager padtm) : base(callerApplication, connectionChannel, softwareVersion, ApplicationGUID, type, padtm) {}
    
    public PerformanceFsxClient(PerformanceActiveDataTargetManager padtm) : base("Performance2020", "0", "1", "00000000-0000-0000-0000-000000000000", Apis.ZenlanixApiType.WebSocket, padtm) { }

}
