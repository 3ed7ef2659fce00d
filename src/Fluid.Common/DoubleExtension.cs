/*
 * Fluent double helpers for clamping, range mapping and tolerant comparison; most build on Ratio
 * and Interpolate, turning a value into a fraction of one range and projecting it into another.
 */
using System;
using System.Globalization;

namespace Fluid.Common
{
  public static class DoubleExtension
  {
    /// <summary>
    /// Tolerance for the overloads without an explicit epsilon; comparisons against it are
    /// inclusive.
    /// </summary>
    private const double Epsilon = 1E-07;

    public static string ToInvariantString(this double value) => value.ToString(CultureInfo.InvariantCulture);

    public static int Sign(this double value) => Math.Sign(value);

    public static double Abs(this double value) => Math.Abs(value);

    public static double Floor(this double value) => Math.Floor(value);

    public static double Ceiling(this double value) => Math.Ceiling(value);

    public static double Distance(this double from, double to) => Math.Abs(from - to);

    /// <summary>
    /// Bounds may come in either order: Clamp(5, 10, 0) still returns 5, and Clamp(-3, 10, 0)
    /// returns 0.
    /// </summary>
    public static double Clamp(this double value, double min, double max) =>
      min < max ? value.Minimum(min).Maximum(max) : value.Minimum(max).Maximum(min);

    public static double ClampUnit(this double value) => value.Clamp(0.0, 1.0);

    /// <summary>
    /// Minimum is a lower bound, so it returns the larger value; Maximum below is an upper bound
    /// and returns the smaller.
    /// </summary>
    public static double Minimum(this double value, double min) => Math.Max(value, min);

    public static double Maximum(this double value, double max) => Math.Min(value, max);

    /// <summary>
    /// Equal min and max make the divisor zero, giving infinity or NaN.
    /// </summary>
    public static double Ratio(this double value, double min, double max) => (value - min) / (max - min);

    public static double Interpolate(this double ratio, double min, double max) => min + (max - min) * ratio;

    public static double InterpolateClamp(this double ratio, double min, double max) =>
      ratio.ClampUnit().Interpolate(min, max);

    public static double Transpose(this double value, double minFrom, double maxFrom, double minTo, double maxTo) =>
      value.Ratio(minFrom, maxFrom).Interpolate(minTo, maxTo);

    /// <summary>
    /// For example 15 mapped from 0..10 onto 0..100 gives 150, which is clamped to 100.
    /// </summary>
    public static double TransposeClamp(
      this double value,
      double minFrom,
      double maxFrom,
      double minTo,
      double maxTo) => value.Transpose(minFrom, maxFrom, minTo, maxTo).Clamp(minTo, maxTo);

    public static double FractionalPart(this double value) => value - value.Floor();

    /// <summary>
    /// Keeps only the fractional part of the ratio: 370 in 0..360 has a ratio of about 1.028, so it
    /// wraps to 10.
    /// </summary>
    public static double Wrap(this double value, double from, double to)
    {
      double ratio = value.Ratio(from, to);
      return (ratio - Math.Floor(ratio)).Interpolate(from, to);
    }

    /// <summary>
    /// Cubic ease with zero slope at 0 and 1; 0.5 stays 0.5.
    /// </summary>
    public static double Smooth(this double ratio) => ratio * ratio * (3.0 - 2.0 * ratio);

    /// <summary>
    /// Maps a ratio to a cosine-shaped pulse between 0 and 1: 0 gives 0, 0.5 gives 1 and 1 returns
    /// to 0.
    /// </summary>
    public static double Sinusify(this double ratio) =>
      Math.Sin((ratio + 0.25) * Math.PI * 2.0).Transpose(1.0, -1.0, 0.0, 1.0);

    public static bool IsAlmostZero(this double value) => value.IsAlmostEqualTo(0.0);

    public static bool IsAlmostEqualTo(this double value, double otherValue) =>
      value.IsAlmostEqualTo(otherValue, Epsilon);

    public static bool IsAlmostEqualTo(this double value, double otherValue, double epsilon) =>
      Math.Abs(value - otherValue) <= epsilon;

    /// <summary>
    /// True when value is below otherValue or within the default tolerance above it.
    /// </summary>
    public static bool IsSmallerThanOrAlmostEqualTo(this double value, double otherValue) =>
      value.IsAlmostEqualTo(otherValue) || value <= otherValue;

    public static bool IsLargerThanOrAlmostEqualTo(this double value, double otherValue) =>
      value.IsAlmostEqualTo(otherValue) || value >= otherValue;

    public static double Round(this double value) => Math.Round(value);

    /// <summary>
    /// Math.Round sends midpoints to the even neighbour, so 2.5 becomes 2.
    /// </summary>
    public static int RoundToInt(this double value) => (int) Math.Round(value);

    public static bool IsWithin(this double value, double min, double max) =>
      min < max ? value >= min && value <= max : value >= max && value <= min;

    public static bool IsAlmostWithin(this double value, double min, double max) =>
      value.IsAlmostWithin(min, max, Epsilon);

    /// <summary>
    /// Widens the range by epsilon on both sides and, like IsWithin, accepts reversed bounds.
    /// </summary>
    public static bool IsAlmostWithin(this double value, double min, double max, double epsilon) =>
      min < max ? value >= min - epsilon && value <= max + epsilon : value >= max - epsilon && value <= min + epsilon;

    public static double Ratio(this TimeSpan value, TimeSpan min, TimeSpan max) =>
      (value - min).TotalSeconds / (max - min).TotalSeconds;

    public static TimeSpan Interpolate(this double ratio, TimeSpan min, TimeSpan max) =>
      min + (max.Subtract(min).Multiply(ratio));

    public static double Ratio(this DateTime value, DateTime min, DateTime max) =>
      (value - min).TotalSeconds / (max - min).TotalSeconds;

    public static DateTime Interpolate(this double ratio, DateTime min, DateTime max) =>
      min + (max.Subtract(min).Multiply(ratio));
  }
}
