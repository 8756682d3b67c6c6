/*
 * Builds the query parameters for getting and setting a device's date and time. Both set variants
 * share one list: action, then year through second. The UTC variant adds timezone=GMT, while the
 * local variant sends the fields with no zone at all.
 */
namespace IxtaLin.DateAndTime.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using IxtaLin.Common;
    using IxtaLin.Common.Xml;

    internal class RequestBuilder : IRequestBuilder
    {
        public NameValueCollection MakeSetDateAndTimeRequest(DateTime dateTime)
        {
            // The fields are taken as given; dateTime.Kind is neither read nor converted.
            NameValueCollection request = MakeSetDateAndTime(dateTime);
            request.Add("timezone", "GMT");
            return request;
        }

        public NameValueCollection MakeSetLocalDateAndTimeRequest(DateTime dateTime)
        {
            return MakeSetDateAndTime(dateTime);
        }

        public NameValueCollection MakeGetDateAndTimeRequest()
        {
            return new NameValueCollection { { "action", "get" } };
        }

        private static NameValueCollection MakeSetDateAndTime(DateTime dateTime)
        {
            return new NameValueCollection
                {
                    { "action", "set" },
                    { "year", dateTime.Year.ToString(CultureInfo.InvariantCulture) },
                    { "month", FormatTwoDigits(dateTime.Month) },
                    { "day", FormatTwoDigits(dateTime.Day) },
                    { "hour", FormatTwoDigits(dateTime.Hour) },
                    { "minute", FormatTwoDigits(dateTime.Minute) },
                    { "second", FormatTwoDigits(dateTime.Second) }
                };
        }

        private static string FormatTwoDigits(int dateTimeType)
        {
            // The "d2" format pads to at least two digits: 7 gives "07" and 12 stays "12". The
            // year is written without padding.
            return dateTimeType.ToString("d2", CultureInfo.InvariantCulture);
        }
    }
}
