// The device's sleep mode and the result of setting it. On the wire 1 is sleep off, 2
// sleep on.
namespace PRIBEVIO.Messaging
{
    public enum SleepMode : byte
    {
        SleepModeOffAndPeripheralsPoweredOn = 1,
        SleepModeOnAndTrackerPoweredDown = 2
    }

    public enum SetSleepModeResponseResult
    {
        OK = 0,
        ERROR = 1,
        Error = ERROR
    }
}
