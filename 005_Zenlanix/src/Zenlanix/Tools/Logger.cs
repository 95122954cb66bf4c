// The app's console logger (Log/LogWarning/LogError with a prefix tag, numbered trace levels, warning and error switches set at start-up).
using System;
using UnityEngine;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Writes app messages to the Unity console, tagged "[Prefix]" by area. The numbered Log overload
    /// marks a step of a multi-step trace; warnings and errors can be switched off at start-up.
    /// </summary>
    public static class Logger
    {
        public enum LogPrefixEnum
        {
            Default,
            None,
            App,
            License,
            Settings,
            FDP,
            ZenlanixDevelopment,
            TagManager,
            Restrictions,
            PLMServices,
            ColorChange
        }

        private static bool _warningsEnabled = true;
        private static bool _warningStackTraces;
        private static bool _errorsEnabled = true;
        private static bool _errorStackTraces;

        public static bool IsInitialized { get; private set; }

        public static void Initialize()
        {
            _warningsEnabled = true;
            _warningStackTraces = false;
            _errorsEnabled = true;
            _errorStackTraces = false;
            IsInitialized = true;
        }

        public static void EnableWarningLogging(bool enabled, bool withStackTrace)
        {
            _warningsEnabled = enabled;
            _warningStackTraces = withStackTrace;
        }

        public static void EnableErrorLogging(bool enabled, bool withStackTrace)
        {
            _errorsEnabled = enabled;
            _errorStackTraces = withStackTrace;
        }

        public static void Log(string text, LogPrefixEnum logPrefix = LogPrefixEnum.Default)
        {
            Debug.Log(Format(text, logPrefix));
        }

        /// <summary>
        /// Logs one numbered step of a trace, as "(step) text".
        /// </summary>
        public static void Log(int step, string text, bool withStackTrace = false, LogPrefixEnum logPrefix = LogPrefixEnum.Default)
        {
            var message = Format($"({step}) {text}", logPrefix);
            Debug.Log(withStackTrace ? message + Environment.NewLine + Environment.StackTrace : message);
        }

        public static void LogWarning(object warning, LogPrefixEnum logPrefix = LogPrefixEnum.Default)
        {
            if (!_warningsEnabled)
            {
                return;
            }

            var message = Format(warning?.ToString(), logPrefix);
            Debug.LogWarning(_warningStackTraces ? message + Environment.NewLine + Environment.StackTrace : message);
        }

        public static void LogError(object error, LogPrefixEnum logPrefix = LogPrefixEnum.Default)
        {
            if (!_errorsEnabled)
            {
                return;
            }

            var message = Format(error?.ToString(), logPrefix);
            if (_errorStackTraces && !(error is Exception))
            {
                message += Environment.NewLine + Environment.StackTrace;
            }
            Debug.LogError(message);
        }

        private static string Format(string text, LogPrefixEnum logPrefix)
        {
            // Default and None carry no tag; any other prefix names the area, e.g. "[License] ...".
            return logPrefix == LogPrefixEnum.None || logPrefix == LogPrefixEnum.Default ? text : $"[{logPrefix}] {text}";
        }
    }
}
