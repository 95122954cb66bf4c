/*
 * One registration entry: a username and whether it is the primary subscriber.
 */
namespace SytaTra.Models.Subscription
{
    public class NetworkRegistration
    {
        public bool IsPrimarySubscriber { get; set; }
        public string Username { get; set; }
    }
}
