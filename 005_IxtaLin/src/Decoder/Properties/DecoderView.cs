/*
 * Pairs a view duration with its segments for JSON. The segment list is kept by reference as
 * passed, so later caller changes show through.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Properties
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
