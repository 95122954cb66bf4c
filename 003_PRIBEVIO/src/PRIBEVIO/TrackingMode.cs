// The device's tracking (operating) modes and the result codes of a set-track-mode request.
namespace PRIBEVIO
{
    public enum TrackingMode : byte
    {
        Explorer = 0,
        Basic = 1,
        Live = 2,
        // named by 005's subscription code
        Markerless = 3
    }

    public enum TrackModeResponse : uint
    {
        TRACK_MODE_SET_SUCCESSFULLY = 0,
        INVALID_TRACK_MODE_REQUESTED = 1,
        TRACK_MODE_NOT_ENABLED = 2
    }

    public static class TrackModeResponseExtensions
    {
        public static string ToJSON(this TrackModeResponse? response)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(response?.ToString());
        }
    }
}
