/*
 * Immutable holder for a device's date and time reply. It carries a DateTime, a local time with
 * offset, a POSIX time zone string, a time zone name and a DST flag, each mapped to a camel-case
 * JSON field.
 */
using Newtonsoft.Json;
using System;

namespace IxtaLin.DateAndTime
{ 
    public class GetDateTimeInfoResponse
    {
        public GetDateTimeInfoResponse(DateTime dateTime, DateTimeOffset localDateTime, string posixTimeZone, string timeZone, bool dstEnabled)
        {
            DateTime = dateTime;
            LocalDateTime = localDateTime;
            PosixTimeZone = posixTimeZone;
            TimeZone = timeZone;
            DstEnabled = dstEnabled;
        }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get; }

        /// <summary>
        /// DateTimeOffset keeps the UTC offset together with the local time, which the plain
        /// DateTime above cannot.
        /// </summary>
        [JsonProperty("localDateTime")]
        public DateTimeOffset LocalDateTime { get; }
        
        [JsonProperty("posixTimeZone")]
        public string PosixTimeZone { get; }
        
        [JsonProperty("timeZone")]
        public string TimeZone { get; }
        
        [JsonProperty("dstEnabled")]
        public bool DstEnabled { get; }
    }
}
