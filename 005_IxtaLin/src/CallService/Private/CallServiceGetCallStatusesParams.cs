/*
 * Request body for the call status query; a null ID array leaves out the CallId field entirely.
 */
using Newtonsoft.Json;

namespace IxtaLin.CallService.Private
{
    class CallServiceGetCallStatusesParams
    {
        public CallServiceGetCallStatusesParams(string[] callIds)
        {
            this.CallIds = callIds;
        }

        [JsonProperty("CallId", NullValueHandling = NullValueHandling.Ignore)]
        public string[] CallIds { get; }
    }
}
