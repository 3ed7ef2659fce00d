/*
 * String helpers. Formatted always uses the invariant culture, so numbers come out the same
 * whatever the device locale.
 */
using System.Globalization;

namespace Fluid.Common
{
    public static class StringExtension
    {
        public static string Formatted(this string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        /// <summary>
        /// Because this is a static extension method, it can be called on a null string without
        /// throwing.
        /// </summary>
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);
    }
}
