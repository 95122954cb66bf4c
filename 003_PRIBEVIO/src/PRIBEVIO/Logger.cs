// The log they append their lines to, which is the SDK's own log.
namespace PRIBEVIO
{
    internal static class Logger
    {
        internal static readonly LogLines logr = new LogLines();

        internal sealed class LogLines
        {
            internal void Append(string line)
            {
                DeviceAPI.WriteLog(line, false, false, false, false, false);
            }
        }
    }
}
