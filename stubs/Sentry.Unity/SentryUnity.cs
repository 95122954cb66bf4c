// Stand-in for Sentry's Unity SDK (Sentry.Unity), written from 005_Zenlanix's calls: the option
// types and the configuration assets a project derives from. The options are the served Sentry
// package's own; nothing here starts the SDK, so no report is sent.
using UnityEngine;

namespace Sentry.Unity
{
    /// <summary>Sentry's options with the Unity settings on top.</summary>
    public class SentryUnityOptions : SentryOptions
    {
    }

    /// <summary>Settings of the tool that uploads debug symbols at build time.</summary>
    public class SentryCliOptions : ScriptableObject
    {
    }

    /// <summary>An asset that sets options when the player is built.</summary>
    public abstract class SentryBuildTimeOptionsConfiguration : ScriptableObject
    {
        public abstract void Configure(SentryUnityOptions options, SentryCliOptions cliOptions);
    }

    /// <summary>An asset that sets options when the player starts.</summary>
    public abstract class SentryRuntimeOptionsConfiguration : ScriptableObject
    {
        public abstract void Configure(SentryUnityOptions options);
    }
}
