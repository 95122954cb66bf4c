/*
 * Parses an enum from its string form, falling back to default(T) when parsing fails.
 */
using System;

namespace Utils
{
    public static class EnumUtils
    {
        public static T GetEnumForString<T>(string enumStr) where T : struct
        {
            if (Enum.TryParse(enumStr, out T value))
            {
                return value;
            }

            return default(T);
        }
    }
}
