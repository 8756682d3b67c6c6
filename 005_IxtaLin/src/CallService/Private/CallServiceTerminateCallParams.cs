/*
 * Request body for ending one call, serialized as a single CallId field that is written even when
 * null.
 */
using Newtonsoft.Json;

namespace IxtaLin.CallService.Private
{
    class CallServiceTerminateCallParams
    {
        public CallServiceTerminateCallParams(string callId)
        {
            this.CallId = callId;
        }

        [JsonProperty("CallId")]
        public string CallId { get; }
    }
}
