// The payload of the device's screen-impact event; its handlers read nothing from it.
namespace Zenlanix.SDK.SDKDataModel
{
    public class ProjectileData
    {
    }
}
