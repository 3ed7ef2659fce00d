/*
 * Int helpers for culture-independent text and for keeping a value inside bounds, either by
 * clamping it to an edge or by wrapping it around a range.
 */
using System;
using System.Globalization;

namespace Fluid.Common
{
    public static class IntExtension
    {
        public static string ToInvariantString(this int value) => value.ToString(CultureInfo.InvariantCulture);

        public static int ClampToMin(this int value, int min) => Math.Max(value, min);

        public static int ClampInclusively(this int value, int min, int max) => Math.Min(Math.Max(value, min), max);

        /// <summary>
        /// Wraps into min..max-1, e.g. -1 in 0..4 gives 3.
        /// </summary>
        public static int WrapExclusively(this int value, int min, int max)
        {
            var range = max - min;
            // Adding range before the second modulo turns the negative remainder that C# gives for
            // a negative operand into a positive one. For example, 9 in 2..5 gives range 3, then
            // (7 % 3 + 3) % 3 = 1, and 1 + 2 = 3.
            return ((value - min) % range + range) % range + min;
        }
    }
}
