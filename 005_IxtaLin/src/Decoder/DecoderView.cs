/*
 * Immutable JSON record pairing a duration with its list of segments, both stored exactly as
 * passed in.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Decoder
{
    public class DecoderView
    {
        public DecoderView(long duration, IReadOnlyList<DecoderSegment> segments)
        {
            Duration = duration;
            Segments = segments;
        }

        [JsonProperty("duration")]
        public long Duration { get; }

        [JsonProperty("segments")]
        public IReadOnlyList<DecoderSegment> Segments { get; }
    }
}
