/*
 * Builds a 64-bit millisecond timestamp from Environment.TickCount, whose uint view rolls over
 * every 2^32 ms, about 49.7 days. Now keeps the last raw tick and a wrap counter in static state
 * under one lock and returns wrapCount × 2^32 plus the raw tick. A rollover is detected only if
 * Now runs at least once per cycle. Arithmetic, ordering, equality and hashing all work on the
 * single ulong.
 */
using System;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// Timestamp that wraps around after pretty much 2**(32 + 28) - effectively never.
    /// </summary>
    internal struct Timestamp : IEquatable<Timestamp>, IComparable<Timestamp>, IComparable
    {
        /// <summary>
        /// Equals 2^32, one full tick-count cycle; the ulong cast keeps uint.MaxValue + 1 from
        /// overflowing to zero.
        /// </summary>
        private const ulong WrapFactor = uint.MaxValue + (ulong) 1;

        private readonly ulong millisecondTicks;

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Shared by every Now call and read or written only inside the lock.
        /// </summary>
        private static uint lastUint32TickCount;
        private static int wrapCount;

        public static readonly Timestamp MinValue = new Timestamp(ulong.MinValue);
        public static readonly Timestamp MaxValue = new Timestamp(ulong.MaxValue);

        public Timestamp(ulong millisecondTicks)
            : this()
        {
            this.millisecondTicks = millisecondTicks;
        }

        /// <summary>
        /// Populates a timestamp with the current time value.
        /// </summary>
        /// <returns></returns>
        public static Timestamp Now()
        {
            lock (syncRoot)
            {
                // TickCount is an int that turns negative after about 24.9 days; the unchecked
                // cast reads it as uint, so -1 becomes 4294967295.
                uint now = unchecked((uint) Environment.TickCount);
                // A smaller tick than last time means the counter rolled over, e.g. last
                // 4294967000 then 200.
                if (now < lastUint32TickCount)
                {
                    wrapCount++;
                }

                lastUint32TickCount = now;

                // With wrapCount 1 and now 200 this gives 4294967296 + 200 = 4294967496.
                return new Timestamp(WrapFactor * unchecked((ulong) wrapCount) + now);
            }
        }

        /// <summary>
        /// The cast drops fractional milliseconds, so adding 1.9 ms adds 1.
        /// </summary>
        public Timestamp Add(TimeSpan timeSpan) => new Timestamp(millisecondTicks + (ulong) timeSpan.TotalMilliseconds);

        public Timestamp Subtract(TimeSpan timeSpan) => new Timestamp(millisecondTicks - (ulong) timeSpan.TotalMilliseconds);

        /// <summary>
        /// Negative when the argument is later than this timestamp.
        /// </summary>
        public TimeSpan GetDifference(Timestamp timestamp) =>
            TimeSpan.FromMilliseconds(millisecondTicks) - TimeSpan.FromMilliseconds(timestamp.millisecondTicks);

        public static int Compare(Timestamp x, Timestamp y)
        {
            if (x.millisecondTicks > y.millisecondTicks)
            {
                return 1;
            }
            if (x.millisecondTicks < y.millisecondTicks)
            {
                return -1;
            }
            return 0;
        }

        public bool Equals(Timestamp other) => millisecondTicks == other.millisecondTicks;

        public int CompareTo(Timestamp other) => Compare(this, other);

        /// <summary>
        /// Unboxing throws for null or any object that is not a Timestamp.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((Timestamp) obj);

        public override bool Equals(object obj) => obj is Timestamp && Equals((Timestamp) obj);

        public override int GetHashCode() => millisecondTicks.GetHashCode();

        public static Timestamp operator +(Timestamp timestamp, TimeSpan timeSpan) => timestamp.Add(timeSpan);

        public static Timestamp operator -(Timestamp timestamp, TimeSpan timeSpan) => timestamp.Subtract(timeSpan);

        public static TimeSpan operator -(Timestamp x, Timestamp y) => x.GetDifference(y);

        public static bool operator <(Timestamp x, Timestamp y) => x.millisecondTicks < y.millisecondTicks;

        public static bool operator <=(Timestamp x, Timestamp y) => x.millisecondTicks <= y.millisecondTicks;

        public static bool operator >(Timestamp x, Timestamp y) => x.millisecondTicks > y.millisecondTicks;

        public static bool operator >=(Timestamp x, Timestamp y) => x.millisecondTicks >= y.millisecondTicks;

        public static bool operator ==(Timestamp left, Timestamp right) => left.Equals(right);

        public static bool operator !=(Timestamp left, Timestamp right) => !(left == right);

        public override string ToString() => $"{millisecondTicks}";
    }
}
