/*
 * Builds the query parameters for the NVR's setdatetime CGI: one set holds date and time, the
 * other holds time zone and daylight saving.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;

namespace IxtaLin.Nvr.DateAndTime.Private
{
	internal static class DateTimeRequestBuilder
	{
		public static NameValueCollection CreateSetDateTimeCgiParameters(DateTime dateTime)
		{
			// HH is the 24-hour clock, so 2:05:09 PM becomes time=14:05:09. The invariant culture
			// keeps the separators fixed regardless of the machine's culture.
			var parms = new NameValueCollection
			{
				{ "date", dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
				{ "time", dateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture) }
			};

			return parms;
		}

		public static NameValueCollection CreateSetTimeZoneAndDaylightSavingCgiParams(string timeZone, bool isDaylightSavingEnabled)
		{
			// The daylight-saving words "yes" and "no" match the text DateTimeResponseParser
			// compares against when reading.
			var parms = new NameValueCollection
			{
				{ "timezone", timeZone },
				{ "daylightsaving", isDaylightSavingEnabled ? "yes" : "no" }
			};

			return parms;
		}
	}
}
