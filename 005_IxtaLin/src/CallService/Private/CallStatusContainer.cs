/*
 * Reply wrapper for the call status query: the JSON CallStatus array is bound through the
 * constructor into a read-only list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace IxtaLin.CallService.Private
{
    class CallStatusContainer
    {
        public CallStatusContainer(IReadOnlyList<CallStatus> callStatusList)
        {
            this.CallStatusList = callStatusList;
        }

        [JsonProperty("CallStatus")]
        public IReadOnlyList<CallStatus> CallStatusList { get; }
    }
}
