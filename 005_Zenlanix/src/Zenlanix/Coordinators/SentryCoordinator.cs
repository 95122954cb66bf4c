/*
 * Sets or clears the user identity on the Sentry scope and tags events with the current routing
 * environment; both methods do nothing when the SDK is disabled.
 */
using Zenlanix.Networking;
using Sentry;

namespace Zenlanix.Coordinators
{
    public class SentryCoordinator
    {
        public void SetSentryUser(string playerGuid, string playerName, string playerEmail)
        {
            if (!SentrySdk.IsEnabled)
            {
                return;
            }

            SentrySdk.ConfigureScope(scope =>
            {
                scope.Environment = Routing.GetEnvironment().ToString();
                scope.User = new SentryUser() { Id = playerGuid, Username = playerName, Email = playerEmail };
            });
        }

        public void ClearSentryUser()
        {
            if (!SentrySdk.IsEnabled)
            {
                return;
            }

            SentrySdk.ConfigureScope(scope =>
            {
                scope.Environment = Routing.GetEnvironment().ToString();
                // An empty SentryUser replaces the earlier id, name and email.
                scope.User = new SentryUser() { };
            });
        }
    }
}
