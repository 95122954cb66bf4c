using System;

namespace Utils
{
    public static class GUIDExtensions
    {
        public static string Short(this Guid guid)
        {
            // First 8 hex characters of the hyphenated form, so two ids can share the same short
            // form.
            return guid.ToString().Substring(0, 8);
        }
    }
}
