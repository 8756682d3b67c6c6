/*
 * Immutable JSON body for the time zone call, serialized under the names posixTimeZone and
 * enableDst. TimeClient passes the zone string in unchanged.
 */
namespace IxtaLin.DateAndTime.Private
{
    using Newtonsoft.Json;

    internal class SetPosixTimeZoneRequest
    {
        public SetPosixTimeZoneRequest(string timeZone, bool isDaylightSavingEnabled)
        {
            this.TimeZone = timeZone;
            this.IsDaylightSavingEnabled = isDaylightSavingEnabled;
        }

        [JsonProperty("posixTimeZone")]
        public string TimeZone { get; }

        [JsonProperty("enableDst")]
        public bool IsDaylightSavingEnabled { get; }
    }
}
