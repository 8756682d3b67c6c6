/*
 * Immutable record of what a decoder supports, written and read with Newtonsoft.Json under the
 * keys given by the attributes. The constructor stores the lists as given, so null or empty lists
 * pass through unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Decoder
{
    public class DecoderCapabilities
    {
        /// <summary>
        /// Newtonsoft.Json fills the get-only properties through this constructor, matching
        /// parameter names to keys without regard to case.
        /// </summary>
        public DecoderCapabilities(IReadOnlyList<string> resolutions, long maxStreams,
                                   IReadOnlyList<string> streamingProtocols,
                                   IReadOnlyList<string> audioCodingFormats,
                                   IReadOnlyList<string> videoCodingFormats,
                                   IReadOnlyList<string> imageCodingFormats, IReadOnlyList<string> mediaTypes)
        {
            Resolutions = resolutions;
            MaxStreams = maxStreams;
            StreamingProtocols = streamingProtocols;
            AudioCodingFormats = audioCodingFormats;
            VideoCodingFormats = videoCodingFormats;
            ImageCodingFormats = imageCodingFormats;
            MediaTypes = mediaTypes;
        }

        [JsonProperty("resolutions")]
        public IReadOnlyList<string> Resolutions { get; }

        /// <summary>
        /// The JSON key is all lowercase, unlike the other camel-case keys, so any peer reading or
        /// writing this object must use maxstreams exactly.
        /// </summary>
        [JsonProperty("maxstreams")]
        public long MaxStreams { get; }

        [JsonProperty("streamingProtocols")]
        public IReadOnlyList<string> StreamingProtocols { get; }

        [JsonProperty("audioCodingFormats")]
        public IReadOnlyList<string> AudioCodingFormats { get; }

        [JsonProperty("videoCodingFormats")]
        public IReadOnlyList<string> VideoCodingFormats { get; }

        [JsonProperty("imageCodingFormats")]
        public IReadOnlyList<string> ImageCodingFormats { get; }

        [JsonProperty("mediaTypes")]
        public IReadOnlyList<string> MediaTypes { get; }
    }
}
