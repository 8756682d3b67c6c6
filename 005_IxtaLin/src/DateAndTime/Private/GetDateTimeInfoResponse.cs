/*
 * Holds a date-and-time info response as an immutable object whose values are set once through the
 * constructor. The JsonProperty attributes tie each property to a camel-case JSON key, such as
 * DateTime to "dateTime", so a Json.NET round trip uses those keys rather than the C# names.
 */
using Newtonsoft.Json;
using System;

namespace IxtaLin.DateAndTime.Private
{
    internal class GetDateTimeInfoResponse
    {
        public GetDateTimeInfoResponse(DateTime dateTime, DateTime localDateTime, string posixTimeZone, string timeZone, bool dstEnabled)
        {
            DateTime = dateTime;
            LocalDateTime = localDateTime;
            PosixTimeZone = posixTimeZone;
            TimeZone = timeZone;
            DstEnabled = dstEnabled;
        }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get; }

        [JsonProperty("localDateTime")]
        public DateTime LocalDateTime { get; }

        [JsonProperty("posixTimeZone")]
        public string PosixTimeZone { get; }

        [JsonProperty("timeZone")]
        public string TimeZone { get; }

        [JsonProperty("dstEnabled")]
        public bool DstEnabled { get; }
    }
}
