/*
 * Turns the device's date and time text into a DateTime, or throws BranenorProtocolException
 * quoting the raw text.
 */
namespace IxtaLin.DateAndTime.Private
{
    using System;
    using IxtaLin.Common;
    using IxtaLin.Common.Xml;
    using System.Globalization;

    internal class ResponseParser : IResponseParser
    {
        public DateTime ParseGetDateAndTimeCommand(string dateTime)
        {
            DateTime date;
            // AssumeLocal gives text without an offset a Local kind. The invariant culture fixes
            // the expected format.
            if (DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
            {
                return date;
            }

            throw new BranenorProtocolException("Failed to parse date and time, " + dateTime);
        }
    }
}
