// Stand-in for Sentry's Unity SDK (Sentry.Unity), written from 005_Zenlanix's calls: the option
// types, the configuration assets a project derives from, and the package's start when the player
// starts. The options and the sending are the served Sentry package's own; the DSN comes from the
// SENTRY_DSN setting, and with none set nothing starts and no report is sent.
using System;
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

    /// <summary>
    /// What the package does when the player starts: it makes its options, lets the project's runtime configuration
    /// set them and starts the SDK with them; from then on each error or exception the player logs is sent as an event.
    /// </summary>
    public static class SentryInitialization
    {
        /// <summary>The setting that holds the DSN, the options' address for reports; unset or empty, crash reporting is off.</summary>
        public const string DsnSetting = "SENTRY_DSN";

        static bool s_Listening;

        /// <summary>For the engine at start: returns the started SDK (disposing it flushes and closes it), or null when off.</summary>
        public static IDisposable Init(SentryRuntimeOptionsConfiguration runtimeConfiguration)
        {
            var dsn = Environment.GetEnvironmentVariable(DsnSetting);
            if (string.IsNullOrEmpty(dsn)) return null;
            var options = new SentryUnityOptions { Dsn = dsn };
            if (runtimeConfiguration != null) runtimeConfiguration.Configure(options);
            var sdk = SentrySdk.Init(options);
            if (!s_Listening)
            {
                Application.logMessageReceivedThreaded += OnLogMessage;
                s_Listening = true;
            }
            return sdk;
        }

        static void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
                SentrySdk.CaptureMessage(string.IsNullOrEmpty(stackTrace) ? condition : condition + "\n" + stackTrace, SentryLevel.Error);
        }
    }
}
