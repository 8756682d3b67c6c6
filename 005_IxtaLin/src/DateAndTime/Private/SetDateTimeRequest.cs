/*
 * JSON body for the set-date-time call: a single dateTime string, which TimeClient builds as ISO
 * 8601 UTC.
 */
namespace IxtaLin.DateAndTime.Private
{
    using Newtonsoft.Json;

    internal class SetDateTimeRequest
    {
        public SetDateTimeRequest(string dateTime)
        {
            this.DateTime = dateTime;
        }

        [JsonProperty("dateTime")]
        public string DateTime { get; }
    }
}
