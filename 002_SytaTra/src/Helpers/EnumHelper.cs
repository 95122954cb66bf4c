/*
 * Parses an object's trimmed ToString text into enum T, ignoring case; null or unparsable input
 * gives default(T), and "  high " gives Kickpoint.High.
 */
using System;

namespace SytaTra.Helpers
{
    public static class EnumHelper
    {
        public static T ParseValueToEnum<T>(object value)
        {
            if (value is null)
            {
                return default(T);
            }

            if (Enum.TryParse(typeof(T), value.ToString().Trim(), true, out object enumValue))
            {
                return (T)enumValue;
            }

            return default(T);
        }
    }
}
