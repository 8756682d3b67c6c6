/*
 * Returns the current UTC time as whole seconds since the Unix epoch, as an invariant-culture
 * digit string.
 */
using System;
using System.Globalization;

namespace Telvonex.Web.OAuth.Private
{
    // See https://oauth.net/core/1.0a/#rfc.section.9.1

    internal class TimeStampGenerator : ITimeStampGenerator
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public string GenerateTimeStamp()
        {
            // Convert.ToInt64 rounds to the nearest second rather than truncating, so 100.6
            // seconds becomes 101.
            var timeStamp = Convert.ToInt64((DateTime.UtcNow - Epoch).TotalSeconds);
            return timeStamp.ToString(CultureInfo.InvariantCulture);
        }
    }
}
