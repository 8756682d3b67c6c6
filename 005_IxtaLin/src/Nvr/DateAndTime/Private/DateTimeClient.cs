/*
 * Sets and reads an NVR's date, time, time zone and daylight-saving flag over CGI GET requests
 * that return text. Both setters build query parameters with DateTimeRequestBuilder, send them to
 * the same setdatetime.cgi path, and then check the reply's general status code. The getter sends
 * no parameters and hands the reply straight to DateTimeResponseParser, with no status-code check.
 * Each call logs at info level before making its request.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;
using IxtaLin.Common.Xml;

namespace IxtaLin.Nvr.DateAndTime.Private
{
	internal class DateTimeClient : IDateTimeClient
	{
		private readonly ICgiClient cgiClient;

		public DateTimeClient(ICgiClient cgiClient)
		{
			this.cgiClient = cgiClient;
		}

		public async Task SetDateTimeAsync(BranenorDevice device, DateTime dateTime, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			Log.Info($"NVR: Set date and time {dateTime} for {device}");
			// Date and time go as separate parameters. The DateTime's Kind is not converted, so
			// its wall-clock values are sent as they stand.
			var response = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/system/setdatetime.cgi", DateTimeRequestBuilder.CreateSetDateTimeCgiParameters(dateTime), ct).ConfigureAwait(false);
			ThrowIfSystemResponseNotSuccessful(response);
		}

		public async Task<NvrDateAndTime> GetDateTimeAsync(BranenorDevice device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			Log.Info($"NVR: Get date and time for {device}");
			// An empty parameter collection is passed, so the request carries no query values.
			var response = await this.cgiClient.GetStringAsync(
				device,
				"telvonex-cgi/nvr/system/getdatetime.cgi",
				new NameValueCollection(),
				ct).ConfigureAwait(false);

			// The reply is not passed through ThrowIfSystemResponseNotSuccessful. The parser reads
			// the fields directly and fails on its own terms.
			return DateTimeResponseParser.ParseGetTimeAndDate(response);
		}

		public async Task SetTimeZoneAndDaylightSavingAsync(BranenorDevice device, string timeZone, bool isDaylightSavingEnabled, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			Log.Info($"NVR: Setting time zone {timeZone} for {device}");
			// timeZone is passed through without any check. The flag becomes "yes" or "no".
			var parms = DateTimeRequestBuilder.CreateSetTimeZoneAndDaylightSavingCgiParams(timeZone, isDaylightSavingEnabled);

			// Uses the same CGI as SetDateTimeAsync, with time-zone parameters in place of date
			// and time. Both setters therefore share one error mapping.
			var response = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/system/setdatetime.cgi", parms, ct).ConfigureAwait(false);
			ThrowIfSystemResponseNotSuccessful(response);
		}

		/// <summary>
		/// Code 0 is success. 40, 60 and 110 raise BranenorProtocolException; any other code raises
		/// the more general BranenorException.
		/// </summary>
		private static void ThrowIfSystemResponseNotSuccessful(string response)
		{
			// ResponseParser turns the reply text into an integer status code, which the switch
			// below classifies.
			var generalResponse = ResponseParser.ParseGeneralResponse(response);
			switch (generalResponse)
			{
				case 0:
				{
					break;
				}
				// Example: a reply coded 60 throws BranenorProtocolException, while one coded 50
				// falls to default and throws BranenorException.
				case 40:
				case 60:
				case 110:
				{
					throw new BranenorProtocolException(
						string.Format(CultureInfo.InvariantCulture, "NVR returned error code: {0}", generalResponse));
				}
				default:
				{
					throw new BranenorException(
						string.Format(CultureInfo.InvariantCulture, "NVR returned error code: {0}", generalResponse));
				}
			}
		}
	}
}
