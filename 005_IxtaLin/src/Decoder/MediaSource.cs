/*
 * Describes a media source that is either a live stream or a stored file, for JSON exchange. Two
 * convenience constructors fill in the type and leave the other variant null, and both route to
 * the full constructor that Newtonsoft.Json also uses when deserializing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace IxtaLin.Decoder
{
    public class MediaSource
    {
        /// <summary>
        /// Stream form: file is null, type is Stream and the given id is kept, so id 7 gives
        /// MediaSourceId 7 with MediaFile null.
        /// </summary>
        public MediaSource(long mediaSourceId, MediaStreams mediaStream, bool hasAudio = false,
                           string name = null, string description = null) : this(null, mediaStream,
                                                                                 MediaSourceType.Stream, hasAudio,
                                                                                 mediaSourceId, name,
                                                                                 description) { }

        /// <summary>
        /// File form: stream is null, type is File and MediaSourceId is fixed at 0.
        /// </summary>
        public MediaSource(MediaFile mediaFile, bool hasAudio = false, string name = null, string description = null)
            : this(mediaFile, null, MediaSourceType.File, hasAudio, 0, name, description) { }

        /// <summary>
        /// Marked with JsonConstructor so deserialization uses this overload rather than the
        /// convenience ones; it stores every argument without checks.
        /// </summary>
        [JsonConstructor]
        public MediaSource(MediaFile mediaFile, MediaStreams mediaStream, MediaSourceType mediaSourceType,
                           bool hasAudio, long mediaSourceId, string name, string description)
        {
            MediaFile = mediaFile;
            MediaStream = mediaStream;
            MediaSourceType = mediaSourceType;
            HasAudio = hasAudio;
            MediaSourceId = mediaSourceId;
            Name = name;
            Description = description;
        }

        [JsonProperty("mediaSourceId")]
        public long MediaSourceId { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("description")]
        public string Description { get; }

        [JsonProperty("hasAudio")]
        public bool HasAudio { get; }

        [JsonProperty("mediaSourceType")]
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public MediaSourceType MediaSourceType { get; }

        [JsonProperty("stream")]
        public MediaStreams MediaStream { get; }

        [JsonProperty("file")]
        public MediaFile MediaFile { get; }
    }
}
