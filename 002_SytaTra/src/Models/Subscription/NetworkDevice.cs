/*
 * Device type, model number and variant strings, nested inside GetSubscriptionTypeResult.
 */
namespace SytaTra.Models.Subscription
{
    public class NetworkDevice
    {
        public string DeviceType { get; set; }
        public string ModelNumber { get; set; }
        public string ModelVariant { get; set; }
    }
}
