/*
 * A value type that wraps a TimeSpan so durations get their own type. All arithmetic, comparison,
 * equality and hashing are delegated to the wrapped value.
 */
using System;

namespace Fluid.Timing
{
    /// <summary>
    /// A duration, convertible to and from TimeSpan.
    /// </summary>
    public struct Time : IEquatable<Time>, IComparable<Time>
    {
        /// <summary>
        /// Holds TimeSpan.Zero; it is also what default(Time) holds.
        /// </summary>
        public static readonly Time Zero = new Time(TimeSpan.Zero);

        private readonly TimeSpan _value;

        private Time(TimeSpan value)
        {
            _value = value;
        }

        /// <summary>
        /// Converting to TimeSpan is implicit, so a Time can go wherever a TimeSpan is expected.
        /// Going the other way needs the explicit cast below.
        /// </summary>
        public static implicit operator TimeSpan(Time time) => time._value;

        public static explicit operator Time(TimeSpan timeSpan) => new Time(timeSpan);

        /// <summary>
        /// Uses TimeSpan's arithmetic, which throws OverflowException when the result falls outside
        /// TimeSpan's range.
        /// </summary>
        public static Time operator +(Time a, Time b) => new Time(a._value + b._value);

        public static Time operator -(Time a, Time b) => new Time(a._value - b._value);

        public static bool operator ==(Time a, Time b) => a._value == b._value;

        public static bool operator !=(Time a, Time b) => a._value != b._value;

        public static bool operator <(Time a, Time b) => a._value < b._value;

        public static bool operator >(Time a, Time b) => a._value > b._value;

        public static bool operator <=(Time a, Time b) => a._value <= b._value;

        public static bool operator >=(Time a, Time b) => a._value >= b._value;

        /// <summary>
        /// Agrees with == and GetHashCode, so Time works correctly as a dictionary key.
        /// </summary>
        public bool Equals(Time other) => _value == other._value;

        public override bool Equals(object obj) => obj is Time other && Equals(other);

        public override int GetHashCode() => _value.GetHashCode();

        public int CompareTo(Time other) => _value.CompareTo(other._value);

        /// <summary>
        /// Prints in TimeSpan's format, for example 01:30:00 for ninety minutes.
        /// </summary>
        public override string ToString() => _value.ToString();
    }
}
