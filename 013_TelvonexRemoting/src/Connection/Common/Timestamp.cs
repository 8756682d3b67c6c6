using System;

namespace Telvonex.Remoting.Connection.Common
{
    /// <summary>
    /// Timestamp
    /// </summary>
    internal struct Timestamp : IEquatable<Timestamp>,
        IComparable<Timestamp>, IComparable
    {
        /// <summary>
        /// 2^32, one full cycle of the 32-bit tick count. Example: after one wrap, a tick count of
        /// 5 becomes 4294967296 + 5 = 4294967301.
        /// </summary>
        private const ulong WrapFactor = unchecked((ulong) uint.MaxValue + 1);
        private readonly ulong millisecondTicks;
        /// <summary>
        /// Shared wrap-tracking state. It is read and updated under syncRoot.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static uint lastUint32TickCount;
        private static int wrapCount;

        public Timestamp(ulong millisecondTicks) : this()
        {
            this.millisecondTicks = millisecondTicks;
        }

        /// <summary>
        /// Adds a timespan to a timestamp and returns the result.
        /// </summary>
        public static Timestamp operator +(Timestamp timestamp, TimeSpan timeSpan)
        {
            return timestamp.Add(timeSpan);
        }

        /// <summary>
        /// Subtracts a timespan from a timestamp to give the previous timestamp
        /// </summary>
        public static Timestamp operator -(Timestamp timestamp, TimeSpan timeSpan)
        {
            return timestamp.Subtract(timeSpan);
        }

        /// <summary>
        /// Subtracts a timestamp from a another timestamp and returns the timespan
        /// </summary>
        public static TimeSpan operator -(Timestamp x, Timestamp y)
        {
            return x.GetDifference(y);
        }

        /// <summary>
        /// Returns a value indicating whether a specified timestamp occurs before another specified
        /// timestamp.
        /// </summary>
        /// <returns>
        /// true if <i>x</i> occurs before <i>y</i>; otherwise, false.
        /// </returns>
        public static bool operator <(Timestamp x, Timestamp y)
        {
            return x.millisecondTicks < y.millisecondTicks;
        }

        /// <summary>
        /// Returns a value indicating whether a specified timestamp occurs before or at the same time
        /// as another specified timestamp.
        /// </summary>
        /// <returns>
        /// true if <i>x</i> occurs before or at the same time as <i>y</i>; otherwise, false.
        /// </returns>
        public static bool operator <=(Timestamp x, Timestamp y)
        {
            return x.millisecondTicks <= y.millisecondTicks;
        }

        /// <summary>
        /// Returns a value indicating whether a specified timestamp occurs after another specified
        /// timestamp.
        /// </summary>
        /// <returns>true if <i>x</i> occurs after <i>y</i>; otherwise, false.</returns>
        public static bool operator >(Timestamp x, Timestamp y)
        {
            return x.millisecondTicks > y.millisecondTicks;
        }

        /// <summary>
        /// Returns a value indicating whether a specified timestamp occurs after or at the same
        /// time as another specified timestamp.
        /// </summary>
        /// <returns>
        /// true if <i>x</i> occurs after or at the same time as <i>y</i>; otherwise, false.
        /// </returns>
        public static bool operator >=(Timestamp x, Timestamp y)
        {
            return x.millisecondTicks >= y.millisecondTicks;
        }

        /// <summary>
        /// Equals operator
        /// </summary>
        public static bool operator ==(Timestamp left, Timestamp right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Not equals operator
        /// </summary>
        public static bool operator !=(Timestamp left, Timestamp right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Returns the current time
        /// </summary>
        public static Timestamp Now()
        {
            // Environment.TickCount turns negative after about 24.9 days. Reinterpreting it as
            // uint gives a value that only decreases when it passes 2^32 and starts again at zero.
            lock (syncRoot)
            {
                var tickCount = unchecked((uint) Environment.TickCount);

                // A smaller tick count than last time is treated as a wrap. This only counts wraps
                // correctly if Now is called at least once in every 49.7-day cycle.
                if (tickCount < lastUint32TickCount) wrapCount++;

                lastUint32TickCount = tickCount;

                // Example: wrapCount 2 and tickCount 1000 give 2 * 4294967296 + 1000 = 8589935592 ms.
                return new Timestamp((WrapFactor * (ulong) wrapCount) + tickCount);
            }
        }

        /// <summary>
        /// Adds a timespan to a timestamp.
        /// </summary>
        public Timestamp Add(TimeSpan timeSpan)
        {
            // Fractional milliseconds are truncated. A negative timespan converts to a huge ulong
            // and wraps the sum.
            return new Timestamp(millisecondTicks + (ulong) timeSpan.TotalMilliseconds);
        }

        /// <summary>
        /// Subtracts a timespan to a timestamp.
        /// </summary>
        public Timestamp Subtract(TimeSpan timeSpan)
        {
            // Unsigned subtraction: subtracting more than the timestamp holds wraps around to a
            // value near ulong.MaxValue.
            return new Timestamp(millisecondTicks - (ulong) timeSpan.TotalMilliseconds);
        }

        /// <summary>
        /// Gets the difference between two timestamps.
        /// </summary>
        public TimeSpan GetDifference(Timestamp timestamp)
        {
            // The difference is signed: it is negative when the argument is later than this
            // instance.
            return TimeSpan.FromMilliseconds(millisecondTicks) -
                   TimeSpan.FromMilliseconds(timestamp.millisecondTicks);
        }

        /// <summary>
        /// Compares the two timestamps.
        /// </summary>
        public static int Compare(Timestamp x, Timestamp y)
        {
            if (x.millisecondTicks > y.millisecondTicks)
                return 1;

            if (x.millisecondTicks < y.millisecondTicks)
                return -1;

            return 0;
        }

        /// <summary>
        /// Returns true if the specified timestamp has the same value.
        /// </summary>
        public bool Equals(Timestamp other)
        {
            return millisecondTicks == other.millisecondTicks;
        }

        /// <summary>
        /// Compares the current instance with another timestamp.
        /// </summary>
        public int CompareTo(Timestamp other)
        {
            return Compare(this, other);
        }

        /// <summary>
        /// Compares the current instance with another timestamp.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Throws InvalidCastException for null or for a non-Timestamp argument.
            return CompareTo((Timestamp)obj);
        }

        /// <summary>
        /// Returns true if the specified object has the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Timestamp && Equals((Timestamp)obj);
        }

        /// <summary>
        /// Returns the hash code
        /// </summary>
        public override int GetHashCode()
        {
            return millisecondTicks.GetHashCode();
        }

        /// <summary>
        /// Returns the string representation
        /// </summary>
        public override string ToString()
        {
            // Prints the raw millisecond count, not a date.
            return millisecondTicks + "";
        }

        /// <summary>
        /// A value that represents the mimimum time.
        /// </summary>
        public static readonly Timestamp MinValue = new Timestamp(0);

        /// <summary>
        /// A value that represents the maximum time.
        /// </summary>
        public static readonly Timestamp MaxValue = new Timestamp(ulong.MaxValue);
    }
}
