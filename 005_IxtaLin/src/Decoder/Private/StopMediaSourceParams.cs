/*
 * Request body of stopMediaSource. Only the high-resolution id is sent, matching the slot that
 * both PlayMediaSourceParams constructors fill.
 */
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Private
{
    internal class StopMediaSourceParams
    {
        public StopMediaSourceParams(long highResolutionId)
        {
            this.HighResolutionId = highResolutionId;
        }
        
        [JsonProperty("highResolutionId")]
        public long HighResolutionId { get; }
    }
}
