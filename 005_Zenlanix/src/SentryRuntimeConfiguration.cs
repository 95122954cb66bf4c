/*
 * Same environment handling for runtime options: the first value comes from routing, and the hook
 * rewrites every event's environment just before sending, so later routing changes are reflected.
 */
using Zenlanix.Networking;
using Sentry;
using Sentry.Unity;
using UnityEngine;

[CreateAssetMenu(
    fileName = "Assets/Resources/Sentry/SentryRuntimeConfiguration.asset",
    menuName = "Sentry/SentryRuntimeConfiguration",
    order = 999)]
public class SentryRuntimeConfiguration : SentryRuntimeOptionsConfiguration
{
    public override void Configure(SentryUnityOptions options)
    {
        options.Environment = Routing.GetEnvironment().ToString();
        options.SetBeforeSend((sentryEvent, hint) =>
        {
            sentryEvent.Environment = Routing.GetEnvironment().ToString();
            return sentryEvent;
        });
    }
}
