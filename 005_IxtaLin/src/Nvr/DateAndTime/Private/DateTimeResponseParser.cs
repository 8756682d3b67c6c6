/*
 * Turns the XML text returned by the NVR's getdatetime CGI into an NvrDateAndTime. It gets the
 * document root through ResponseParser, reads the time zone, date and time as raw strings without
 * parsing them, and derives a daylight-saving flag by comparing text.
 */
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using IxtaLin.Common.Xml;

namespace IxtaLin.Nvr.DateAndTime.Private
{
	internal static class DateTimeResponseParser
	{
		private const string GetDateTimeSuccess = "GetDateTimeSuccess";
		private const string TimeZone = "TimeZone";
		private const string Date = "Date";
		private const string Time = "Time";
		private const string DaylightSaving = "DaylightSaving";

		/// <summary>
		/// A null response fails the contract check; an empty or whitespace response raises
		/// BranenorProtocolException before any XML parsing.
		/// </summary>
		public static NvrDateAndTime ParseGetTimeAndDate(string response)
		{
			Parameter.RequiresNotNull(response);

			if (string.IsNullOrWhiteSpace(response))
			{
				throw new BranenorProtocolException("Empty response received");
			}

			XElement root = ResponseParser.GetDocumentRoot(response);
			// The success element's value is read and discarded, so its content is not checked.
			_ = ResponseParser.GetElementValueAsString(root, GetDateTimeSuccess);
			// ntpClientServerAddress holds the TimeZone element's text and becomes the first
			// NvrDateAndTime argument.
			string ntpClientServerAddress = ResponseParser.GetElementValueAsString(root, TimeZone);
			string date = ResponseParser.GetElementValueAsString(root, Date);
			string time = ResponseParser.GetElementValueAsString(root, Time);
			// Only the exact lowercase text "yes" counts as true. "Yes", "no" or any other text
			// gives false.
			bool isDaylightSavingEnabled = ResponseParser.GetElementValueAsString(root, DaylightSaving) == "yes";
			return new NvrDateAndTime(ntpClientServerAddress, date, time, isDaylightSavingEnabled);
		}
	}
}
