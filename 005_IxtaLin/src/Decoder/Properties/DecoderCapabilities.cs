/*
 * Immutable set of decoder capabilities that Newtonsoft.Json reads and writes as one JSON object.
 * The constructor stores each argument as given, with no null checks or copying. Each JsonProperty
 * attribute fixes the JSON key regardless of the C# name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Properties
{
#pragma warning disable CA1720 // Typename in member.
    public class DecoderCapabilities
    {
        /// <summary>
        /// Json.NET can bind through this only public constructor, matching parameter names to JSON
        /// keys even when case differs.
        /// </summary>
        public DecoderCapabilities(IReadOnlyList<string> resolutions, long maxStreams, long maxVpuInstances,
            IReadOnlyList<string> streamingProtocols, IReadOnlyList<string> audioCodingFormats, IReadOnlyList<string> videoCodingFormats,
            IReadOnlyList<string> imageCodingFormats, IReadOnlyList<string> mediaTypes)
        {
            Resolutions = resolutions;
            MaxStreams = maxStreams;
            MaxVpuInstances = maxVpuInstances;
            StreamingProtocols = streamingProtocols;
            AudioCodingFormats = audioCodingFormats;
            VideoCodingFormats = videoCodingFormats;
            ImageCodingFormats = imageCodingFormats;
            MediaTypes = mediaTypes;
        }

        [JsonProperty("resolutions")]
        public IReadOnlyList<string> Resolutions { get; }

        /// <summary>
        /// The key is all lowercase "maxstreams", unlike the camelCase keys around it, so written
        /// JSON uses that exact spelling.
        /// </summary>
        [JsonProperty("maxstreams")]
        public long MaxStreams { get; }

        /// <summary>
        /// The key spells "VPU" in upper case while the C# name uses "Vpu".
        /// </summary>
        [JsonProperty("maxVPUInstances")]
        public long MaxVpuInstances { get; }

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
#pragma warning restore CA1720 // Typename in member.
}
