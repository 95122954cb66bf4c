// A record the app uploads over the network.
namespace Zenlanix.Networking.Data
{
    public interface INetworkData
    {
    }
}
