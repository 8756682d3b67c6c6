using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    /// <summary>
    /// V1 shape: a single resolution string instead of a list, maxStreams as int under a camel-case
    /// key, and overlapping panes as a flag.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class CapabilitiesResponseModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CapabilitiesResponseModel"/> class.
        /// </summary>
        /// <param name="audioCodecs">Supported audio codecs.</param>
        /// <param name="videoCodecs">Supported video codecs.</param>
        /// <param name="overlappingPanes">True if panes may overlap, otherwise false.</param>
        /// <param name="resolution">Max video resolution.</param>
        /// <param name="maxStreams">Max number of concurrent video streams.</param>
        public CapabilitiesResponseModel(IReadOnlyList<string> audioCodecs, IReadOnlyList<string> videoCodecs, bool overlappingPanes, string resolution, int maxStreams)
        {
            // Lists are kept by reference, and the public setters allow replacing them after
            // construction.
            AudioCodecs = audioCodecs;
            VideoCodecs = videoCodecs;
            OverlappingPanes = overlappingPanes;
            Resolution = resolution;
            // An int holds up to 2,147,483,647, so a larger value in the JSON fails to read,
            // unlike the long in DecoderCapabilities.
            MaxStreams = maxStreams;
        }

        #region Public Members

        /// <summary>
        /// Supported audio codecs.
        /// </summary>
        [JsonProperty("audioCodecs")]
        public IReadOnlyList<string> AudioCodecs { get; set; }

        /// <summary>
        /// Supported video codecs.
        /// </summary>
        [JsonProperty("videoCodecs")]
        public IReadOnlyList<string> VideoCodecs { get; set; }

        /// <summary>
        /// Indicates if panes may overlap.
        /// </summary>
        [JsonProperty("overlappingPanes")]
        public bool OverlappingPanes { get; set; }

        /// <summary>
        /// Max video resolution.
        /// </summary>
        [JsonProperty("resolution")]
        public string Resolution { get; set; }

        /// <summary>
        /// Max number of concurrent video streams.
        /// </summary>
        [JsonProperty("maxStreams")]
        public int MaxStreams { get; set; }

        #endregion
    }
}
