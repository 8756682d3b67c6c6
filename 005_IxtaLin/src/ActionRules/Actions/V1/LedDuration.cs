using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// Represents the duration of a LED.
    /// </summary>
    public class LedDuration
    {
        private readonly int duration;

        /// <summary>
        /// Once and Forever are told apart by reference only; the duration field is zero for both.
        /// </summary>
        private LedDuration()
        {
            
        }

        private LedDuration(int duration)
        {
            // Zero passes this check, while FromSeconds allows only positive numbers; zero can
            // only come from parsing.
            Parameter.Requires(duration >= 0);

            this.duration = duration;
        }

        private static readonly LedDuration OnceInternal = new LedDuration();
        private static readonly LedDuration ForeverInternal = new LedDuration();

        /// <summary>
        /// Gets the 'once' duration.
        /// </summary>
        public static LedDuration Once => OnceInternal;

        /// <summary>
        /// Gets the 'forever' duration.
        /// </summary>
        public static LedDuration Forever => ForeverInternal;

        /// <summary>
        /// Gets whether the current instance is the <see cref="Once"/> duration.
        /// </summary>
        public bool IsOnce => this.Equals(OnceInternal);

        /// <summary>
        /// Gets whether the current instance is the <see cref="Forever"/> duration.
        /// </summary>
        public bool IsForever => this.Equals(ForeverInternal);

        /// <summary>
        /// Gets whether the current instance is a specified duration.
        /// </summary>
        public bool HasDuration => !this.IsOnce && !this.IsForever;

        /// <summary>
        /// Gets the number of seconds for which the state should change.
        /// </summary>
        public int Duration
        {
            get
            {
                Parameter.Requires(this.HasDuration, "Duration can not be described as a number.");

                return this.duration;
            }
        }

        /// <summary>
        /// Creates a duration instance described by specific seconds.
        /// </summary>
        /// <param name="seconds">Duration of the LED.</param>
        /// <returns>A <see cref="LedDuration"/> based on specified <paramref name="seconds"/>.</returns>
        public static LedDuration FromSeconds(int seconds)
        {
            Parameter.Requires(seconds > 0, "seconds must be positive");

            return new LedDuration(seconds);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            if (this.IsOnce)
            {
                return "once";
            }

            if (this.IsForever)
            {
                return "forever";
            }

            return this.duration.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string to <see cref="LedDuration"/>
        /// </summary>
        /// <param name="duration">duration.</param>
        /// <exception cref="BranenorProtocolException"></exception>
        internal static LedDuration ToDuration(string duration)
        {
            if (duration == null)
            {
                return null;
            }

            if (duration.Equals("once", StringComparison.OrdinalIgnoreCase))
            {
                return OnceInternal;
            }

            if (duration.Equals("forever", StringComparison.OrdinalIgnoreCase))
            {
                return ForeverInternal;
            }

            // The parsed number is taken as seconds, in the same units as FromSeconds, although
            // the variable is named milliseconds.
            if (int.TryParse(duration, NumberStyles.Integer, CultureInfo.InvariantCulture, out int milliseconds))
            {
                // A negative number from the device fails the check in the constructor rather than
                // the BranenorProtocolException below.
                return new LedDuration(milliseconds);
            }

            throw new BranenorProtocolException(
                string.Format(CultureInfo.InvariantCulture, "Unable to convert duration: {0}", duration));
        }
    }
}
