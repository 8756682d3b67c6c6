/*
 * Models how long an LED effect lasts: either the special "once" value or a non-negative number.
 * "Once" is a single shared instance made by the parameterless constructor, and IsOnce recognises
 * it by identity. FromSeconds builds numeric values for callers, ToDuration parses stored text,
 * and ToString writes the same forms back.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Telvonex.Core.Contracts;

    public class LedDuration
    {
        /// <summary>
        /// The shared "once" instance; its duration field stays 0, but Duration refuses to return
        /// it.
        /// </summary>
        private static readonly LedDuration OnceInternal = new LedDuration();

        private readonly int duration;

        private LedDuration()
        {
        }

        private LedDuration(int duration)
        {
            Parameter.Requires(
                duration >= 0);

            this.duration = duration;
        }

        public static LedDuration Once => OnceInternal;

        /// <summary>
        /// Equals is not overridden, so this is a reference comparison: only OnceInternal counts as
        /// once, and a numeric duration of 0 does not.
        /// </summary>
        public bool IsOnce => this.Equals(OnceInternal);

        public bool HasDuration => !this.IsOnce;

        [SuppressMessage(
            "Microsoft.Design",
            "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
            Justification = "Rethrowing exception is not valid solution, catching exception in POST is a wrong thing to do.")]
        public int Duration
        {
            get
            {
                // On Once this contract check fails instead of returning the unused 0.
                Parameter.Requires(this.HasDuration, "Duration can not be described as a number.");
                return this.duration;
            }
        }

        public static LedDuration FromSeconds(int seconds)
        {
            // Stricter than the private constructor: FromSeconds(0) is rejected, while
            // ToDuration("0") yields a zero duration.
            Parameter.Requires(
                seconds > 0,
                "seconds must be positive");

            return new LedDuration(seconds);
        }

        public override string ToString()
        {
            if (this.IsOnce)
            {
                return "once";
            }

            return this.duration.ToString(CultureInfo.InvariantCulture);
        }

        internal static LedDuration ToDuration(string duration)
        {
            // A missing value stays null instead of failing.
            if (duration == null)
            {
                return null;
            }

            if (duration.Equals("once", StringComparison.OrdinalIgnoreCase))
            {
                return OnceInternal;
            }

            // "30" gives a duration of 30; "-5" parses, but the private constructor's duration >=
            // 0 check then rejects it.
            if (Int32.TryParse(duration, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
            {
                return new LedDuration(result);
            }

            // Any other text, such as "1.5", ends here.
            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Unable to convert duration: {0}", duration), null);
        }
    }
}
