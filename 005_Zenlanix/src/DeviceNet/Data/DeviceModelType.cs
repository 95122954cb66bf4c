/*
 * Device model codes, where Unknown is 0, so an unassigned field reads as Unknown.
 */
namespace DeviceNet.Data
{
    internal enum DeviceModelType
    {
        Unknown = 0,
        GCH100 = 1,
        FF100 = 2,
    }
}
