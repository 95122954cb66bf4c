// Names the kind of data an ObjectArgs carries.
namespace PRIBEVIO
{
    public enum RequestType
    {
        BallLaunch,
        SpinData,
        ClubData,
        PuttBallLaunch,
        PuttBallData,
        PuttDownSwingData,
        StatusData,
        DeviceAssertData,
        HitZoneData
    }
}
