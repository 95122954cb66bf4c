/*
 * Subscription level string, with Expiration held as a bool, not a date.
 */
namespace SytaTra.Models.Subscription
{
    public class NetworkSubscriptionDetails
    {
        public bool Expiration { get; set; }
        public string SubscriptionLevel { get; set; }
    }
}
