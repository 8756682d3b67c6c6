/*
 * Carries the POST body that RmrService.CreateSessionAsync sends to base/{sessionId}: the two
 * identifiers taken from an RmrReport, serialized by Newtonsoft under the names given in each
 * JsonProperty.
 */
using Newtonsoft.Json;

namespace Telvonex.Web.Rmr.Private
{
    internal class CreateRalnonoRemoteAccessSessionRequest
    {
        [JsonConstructor]
        public CreateRalnonoRemoteAccessSessionRequest(string ralnonoSessionId, string serverId)
        {
            this.RalnonoSessionId = ralnonoSessionId;
            this.ServerId = serverId;
        }

        [JsonProperty(PropertyName = "ralnonoSessionId")]
        public string RalnonoSessionId { get; private set; }

        [JsonProperty(PropertyName = "serverId")]
        public string ServerId { get; private set; }
    }
}
