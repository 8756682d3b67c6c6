/*
 * One reply element holding capture modes under the captureMode key; the client flattens several
 * of these into a single list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace IxtaLin.CaptureMode
{
    public class GetCaptureModesResponse
    {
        public GetCaptureModesResponse(IEnumerable<CaptureModeItem> captureModeItems)
        {
            CaptureModeItems = captureModeItems;
        }

        [JsonProperty("captureMode")]
        public IEnumerable<CaptureModeItem> CaptureModeItems { get; private set; }
    }
}
