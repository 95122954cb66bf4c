/*
 * Sets the Sentry environment from the app's routing environment at configuration time. It also
 * installs a before-send hook that stamps each outgoing event with the environment, read again at
 * send time.
 */
using Zenlanix.Networking;
using Sentry;
using Sentry.Unity;
using UnityEngine;

[CreateAssetMenu(
    fileName = "Assets/Resources/Sentry/SentryBuildTimeConfiguration.asset",
    menuName = "Sentry/SentryBuildTimeConfiguration",
    order = 999)]
public class SentryBuildTimeConfiguration : SentryBuildTimeOptionsConfiguration
{
    public override void Configure(SentryUnityOptions options, SentryCliOptions cliOptions)
    {
        options.Environment = Routing.GetEnvironment().ToString();
        options.SetBeforeSend((sentryEvent, hint) =>
        {
            sentryEvent.Environment = Routing.GetEnvironment().ToString();
            return sentryEvent;
        });
    }
}
