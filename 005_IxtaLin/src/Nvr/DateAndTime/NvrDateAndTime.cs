using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;
using System.Globalization;
using static System.FormattableString;

namespace IxtaLin.Nvr.DateAndTime
{
    /// <summary>
    /// Represents the current time settings of a device.
    /// </summary>
    public class NvrDateAndTime
    {
        /// <summary>
        /// Creates a new instance of <see cref="NvrDateAndTime"/>.
        /// </summary>
        /// <param name="timeZone">The time zone the device is using.</param>
        /// <param name="date">The server date of the device (Format YYYY-MM-DD).</param>
        /// <param name="time">The server time of the device (Format HH:MM:SS).</param>
        /// <param name="daylightSaving">Indicates whether daylight saving time is enabled.</param>
        public NvrDateAndTime(string timeZone, string date, string time, bool daylightSaving)
        {
            Parameter.RequiresNotNull(timeZone);
            Parameter.RequiresNotNull(date);
            Parameter.RequiresNotNull(time);

            this.TimeZone = timeZone;
            this.DaylightSaving = daylightSaving;
            this.DateTime = ParseDateTime(date, time);
        }

        /// <summary>
        /// Gets the time zone the device is using.
        /// </summary>
        public string TimeZone { get; }

        /// <summary>
        /// Gets whether daylight saving time is enabled.
        /// </summary>
        public bool DaylightSaving { get; }

        /// <summary>
        /// Gets the device's internal time.
        /// </summary>
        public DateTime DateTime { get; }

        private static DateTime ParseDateTime(string date, string time)
        {
            // Parsing is culture independent and the text is taken as local time, for example
            // "2020-01-31" and "13:05:00" read as 31 January 13:05:00 local.
            if(!DateTime.TryParse(
                Invariant($"{date} {time}"),
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal,
                out var result))
            {
                // On failure this only logs, and the property ends up as DateTime.MinValue.
                Log.Warn($"Failed to parse date and time {date} {time}");
            }

            return result;
        }
    }
}
