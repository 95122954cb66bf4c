// The screen API's log and error texts.
namespace PRIBEVIO
{
    internal static class S
    {
        internal const string ScreenAPI_Initialize_exception = "ScreenAPI.Initialize: the application key must be 16 characters";
        internal const string ScreenAPI_Initialize_force = "ScreenAPI.Initialize: forced re-initialization";
        internal const string ScreenAPI_Initialize = "ScreenAPI initialized";
        internal const string ScreenAPI_Initialize_uninit = "ScreenAPI.Initialize: the licence check failed, ScreenAPI is not initialized";
        /// <summary>
        /// Starts with a colon and a space, so callers put the name of the failing call in front of
        /// it.
        /// </summary>
        internal const string ScreenAPI_CheckScreenAPIReady_uninit = ": ScreenAPI is not initialized, call ScreenAPI.Initialize first";
        internal const string ScreenAPI_ScreenAPI_create = "ScreenAPI created";
    }
}
