/*
 * Defines the JSON body of each usage update, which RmrService.GetUpdateRequest builds from an
 * RmrReport and Newtonsoft serializes under the names in its JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace Telvonex.Web.Rmr.Private
{
    /// <summary>
    /// This is the PUT body for base/{sessionId}. It repeats ralnonoSessionId and serverId from session
    /// creation alongside the usage counters.
    /// </summary>
    internal class UpdateRalnonoRemoteAccessRequest
    {
        [JsonConstructor]
        public UpdateRalnonoRemoteAccessRequest(string ralnonoSessionId, string serverId, int secondsStreamed, string transport, int bytes)
        {
            this.RalnonoSessionId = ralnonoSessionId;
            this.ServerId = serverId;
            this.SecondsStreamed = secondsStreamed;
            this.Transport = transport;
            this.Bytes = bytes;
        }

        [JsonProperty(PropertyName = "ralnonoSessionId")]
        public string RalnonoSessionId { get; private set; }

        [JsonProperty(PropertyName = "serverId")]
        public string ServerId { get; private set; }

        /// <summary>
        /// SecondsStreamed and Bytes are int, as in RmrReport, so one report cannot carry more than
        /// int.MaxValue (2147483647) bytes, unlike the long totals in the status response.
        /// </summary>
        [JsonProperty(PropertyName = "secondsStreamed")]
        public int SecondsStreamed { get; private set; }

        [JsonProperty(PropertyName = "transport")]
        public string Transport { get; private set; }

        [JsonProperty(PropertyName = "bytes")]
        public int Bytes { get; private set; }
    }
}
