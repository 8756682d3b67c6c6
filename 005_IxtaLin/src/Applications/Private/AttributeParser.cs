/*
 * Turns status and date text into enum and nullable date values. Status strings are matched
 * ordinally, ignoring case, against fixed words, and any text that matches none of them maps to
 * the enum's Unknown member rather than failing.
 */
using System;
using System.Globalization;

namespace IxtaLin.Applications.Private
{
    internal static class AttributeParser
    {
        private const string Running = "Running";

        private const string Stopped = "Stopped";

        private const string Idle = "Idle";

        private const string Valid = "Valid";

        private const string Invalid = "Invalid";

        private const string Missing = "Missing";

        private const string Custom = "Custom";

        private const string None = "None";

        private static readonly string[] DateTimeFormats = new[] { "yyyy-MM-dd" };

        /// <summary>
        /// For example, both RUNNING and running yield Running. The input must not be null, because
        /// Compare calls Equals on it.
        /// </summary>
        public static ApplicationStatus ParseApplicationStatus(string status)
        {
            if (Compare(status, Running))
            {
                return ApplicationStatus.Running;
            }

            if (Compare(status, Stopped))
            {
                return ApplicationStatus.Stopped;
            }

            if (Compare(status, Idle))
            {
                return ApplicationStatus.Idle;
            }

            return ApplicationStatus.Unknown;
        }

        /// <summary>
        /// Checks Valid, Invalid, Missing, Custom and None in turn, so an empty string falls
        /// through to Unknown.
        /// </summary>
        public static ApplicationLicenseStatus ParseLicenseStatus(string status)
        {
            if (Compare(status, Valid))
            {
                return ApplicationLicenseStatus.Valid;
            }

            if (Compare(status, Invalid))
            {
                return ApplicationLicenseStatus.Invalid;
            }

            if (Compare(status, Missing))
            {
                return ApplicationLicenseStatus.Missing;
            }

            if (Compare(status, Custom))
            {
                return ApplicationLicenseStatus.Custom;
            }

            if (Compare(status, None))
            {
                return ApplicationLicenseStatus.None;
            }

            return ApplicationLicenseStatus.Unknown;
        }

        /// <summary>
        /// Accepts only the exact year-month-day pattern with four, two and two digits in the
        /// invariant culture. Surrounding whitespace, a time part or null text yield null instead
        /// of throwing.
        /// </summary>
        public static DateTime? ParseExpirationDate(string value)
        {
            DateTime date = default;
            if (DateTime.TryParseExact(value, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date;
            }

            return default;
        }

        private static bool Compare(string actual, string expected)
        {
            return actual.Equals(expected, StringComparison.OrdinalIgnoreCase);
        }
    }
}
