// Stand-in for the helpers of Odin's Sirenix.Utilities that 005_Zenlanix calls.
using System;
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class StringExtensions
    {
        /// <summary>True for null, empty or white-space-only text.</summary>
        public static bool IsNullOrWhitespace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }
    }

    public static class LinqExtensions
    {
        /// <summary>Runs the action on each element in order and returns the sequence.</summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
            return source;
        }
    }
}
