/*
 * Central logging path. Every overload funnels into Log(tag, level, text), which drops messages
 * whose tag or level shares a bit with the static ignore masks, then prefixes the tag. It routes
 * the result by level to Unity's Debug.Log, LogWarning or LogError, and during play mode also
 * pushes it to OutputObservable subscribers. LogColor maps a color enum to a Unity Color through a
 * hex table.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.Core;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;
using LogColors = Zenlanix.Tools.LogColors;

namespace Utils
{
	public static class Futil
	{
		private const int _showAll = 0;
		private const int _noRemoteLogging = 0;

		static int _remoteLoggingLevels = 8;

		static int _ignoredLogLevels = 0;

		private const string ignoreLogLevelPrefKey = "ignored_log_level";
		static int _ignoredTags = 0;

		private const string ignoreLogTagsPrefKey = "ignored_log_tags";

		private static Subject<string> _outputSubject = new();
		public static IObservable<string> OutputObservable => _outputSubject.AsObservable();

		public static Color LogColor(LogColors lc)
		{
			string hex;
			if (StringExtensions.Colors.TryGetValue(lc, out hex) && ColorUtility.TryParseHtmlString(hex, out var color))
			{
				return color;
			}
			// White is returned when the enum has no hex entry or the hex string does not parse.
			return Color.white; //default
		}

		public static void Log(string text)
		{
			// Only this plain-text overload applies Size(12); the tagged overloads pass the text
			// through unchanged.
			Log(LoggerTag.General, LoggerLevel.Info, text.Size(12));
		}

		public static void LogWarning(string text)
		{
			Log(LoggerTag.General, LoggerLevel.Warning, text);
		}

		public static void Log(LoggerTag loggerTag, string text)
		{
			Log(loggerTag, LoggerLevel.Info, text);
		}

		[SuppressMessage("ReSharper", "Unity.PreferNonAllocApi")]
		public static void LogStagingInfo(LoggerTag loggerTag, string text)
		{
			Log(loggerTag, LoggerLevel.StagingInfo, text);
		}

		[SuppressMessage("ReSharper", "Unity.PreferNonAllocApi")]
		public static void LogWarning(LoggerTag loggerTag, string text)
		{
			Log(loggerTag, LoggerLevel.Warning, text);
		}

		[SuppressMessage("ReSharper", "Unity.PreferNonAllocApi")]
		public static void Log(LoggerTag loggerTag, LoggerLevel loggerLevel, string text)
		{
			// The tag is tested as a bit mask: a message is dropped if any of its bits is set in
			// _ignoredTags, and with the mask at 0 nothing is dropped.
			if ((loggerTag & (LoggerTag)_ignoredTags) != 0)
				return;
			
			if ((loggerLevel & (LoggerLevel)_ignoredLogLevels) != 0)
				return;
				
			var taggedText = $"[{loggerTag}] {text}";
			switch (loggerLevel)
			{
				// Debug, StagingInfo and Info share the plain console call; any level other than
				// these and Warning is logged as an error.
				case LoggerLevel.Debug or LoggerLevel.StagingInfo or LoggerLevel.Info:
					Debug.Log(taggedText);
					break;
				case LoggerLevel.Warning:
					Debug.LogWarning(taggedText);
					break;
				default:
					Debug.LogError(taggedText);
					break;
			}
			// Subscribers see messages only in play mode; in edit mode they reach the console
			// alone.
			if (!Application.isPlaying) return;
			_outputSubject.OnNext(taggedText);
		}
	}
}
