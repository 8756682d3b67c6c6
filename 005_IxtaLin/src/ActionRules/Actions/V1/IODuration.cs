using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// Represents the duration of an I/O port state change.
    /// </summary>
    /// <para>
    /// The duration is specified in milliseconds or it can have
    /// the value 'forever' or 'cancel'.
    /// </para>
    /// <para>
    /// Forever means the state is toggled so it will remain until a new action is triggered.
    /// </para>
    /// <para>Cancel means the state should be reverted back to its original state.</para>
    /// <para>
    /// Note: Duration is not supported by all products that have I/O ports.
    /// </para>
    public class IODuration
    {
        /// <summary>
        /// -1 and 0 are the wire values for cancel and forever; they can only be built here because
        /// FromMilliseconds accepts positive values only.
        /// </summary>
        private static readonly IODuration InvertInternal = new IODuration(duration: int.Parse("-1", CultureInfo.InvariantCulture));
        private static readonly IODuration ForeverInternal = new IODuration(duration: int.Parse("0", CultureInfo.InvariantCulture));
        private readonly int duration;

        private IODuration(int duration)
        {
            this.duration = duration;
        }

        /// <summary>
        /// Gets the 'cancel' duration.
        /// </summary>
        public static IODuration Invert => InvertInternal;

        /// <summary>
        /// Gets the 'forever' duration.
        /// </summary>
        public static IODuration Forever => ForeverInternal;

        /// <summary>
        /// Gets whether the current instance is the <see cref="Invert"/> duration.
        /// </summary>
        public bool IsInvert => this.Equals(InvertInternal);

        /// <summary>
        /// Gets whether the current instance is the <see cref="Forever"/> duration.
        /// </summary>
        public bool IsForever => this.Equals(ForeverInternal);

        /// <summary>
        /// Gets whether the current instance is a specified duration.
        /// </summary>
        public bool HasDuration => !this.IsInvert && !this.IsForever;

        /// <summary>
        /// Gets the number of milliseconds for which the state should change.
        /// </summary>
        public int Duration
        {
            // Throws for Invert and Forever because their stored numbers are markers, not real
            // times.
            get
            {
                Parameter.Requires(this.HasDuration, "Duration can not be described as a number.");

                return this.duration;
            }
        }

        /// <summary>
        /// Creates a duration instance described by specific milliseconds.
        /// </summary>
        /// <param name="milliseconds">Duration of the state change.</param>
        /// <returns>A <see cref="IODuration"/> based on specified <paramref name="milliseconds"/>.</returns>
        public static IODuration FromMilliseconds(int milliseconds)
        {
            // Values of zero or less are refused so a timed duration can never clash with the
            // forever or cancel markers.
            Parameter.Requires(milliseconds > 0, "milliseconds must be positive");

            return new IODuration(milliseconds);
        }

        /// <inheritdoc />
        public override string ToString() => this.duration.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Converts a string to <see cref="IODuration"/>
        /// </summary>
        /// <param name="duration">duration.</param>
        internal static IODuration ToDuration(string duration)
        {
            if (duration == null)
            {
                return null;
            }

            // These checks come before parsing so the markers map to the shared instances and the
            // Is checks work for them.
            if (duration.Equals("-1", StringComparison.OrdinalIgnoreCase))
            {
                return IODuration.InvertInternal;
            }

            if (duration.Equals("0", StringComparison.OrdinalIgnoreCase))
            {
                return IODuration.ForeverInternal;
            }

            // Parsing uses the current culture; a negative number other than -1 passes and becomes
            // a timed duration.
            if (!int.TryParse(duration, out int milliseconds))
            {
                throw new ArgumentException("Duration is not in correct format.", nameof (duration));
            }

            return new IODuration(milliseconds);
        }
    }
}
