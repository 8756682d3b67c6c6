/*
 * Describes a media source that is either a live stream or a file. The two convenience
 * constructors set MediaSourceType and null out the other branch. Both forward to the full
 * constructor, which Json.NET uses when reading JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace IxtaLin.Decoder.Properties
{
    public class MediaSource
    {
        /// <summary>
        /// Stream form: MediaFile is null, the type is Stream, and the given id is stored.
        /// </summary>
        public MediaSource(long mediaSourceId, MediaStreams mediaStream, bool hasAudio = false, string? name = null, string? description = null, bool forceSWDecoder = false)
            : this(null, mediaStream, MediaSourceType.Stream, hasAudio, mediaSourceId, name, description, forceSWDecoder)
        { }

        /// <summary>
        /// File form: MediaStream is null, the type is File, and MediaSourceId is fixed at 0.
        /// </summary>
        public MediaSource(MediaFile mediaFile, bool hasAudio = false, string? name = null, string? description = null, bool forceSWDecoder = false)
            : this(mediaFile, null, MediaSourceType.File, hasAudio, 0, name, description, forceSWDecoder)
        { }

        /// <summary>
        /// JsonConstructor makes Json.NET bind here. It does not check that MediaSourceType agrees
        /// with which of mediaFile or mediaStream is set, so a mismatched pair is kept as is.
        /// </summary>
        [JsonConstructor]
        public MediaSource(MediaFile? mediaFile, MediaStreams? mediaStream, MediaSourceType mediaSourceType, bool hasAudio, long mediaSourceId, string? name, string? description, bool forceSWDecoder)
        {
            MediaFile = mediaFile;
            MediaStream = mediaStream;
            MediaSourceType = mediaSourceType;
            HasAudio = hasAudio;
            MediaSourceId = mediaSourceId;
            Name = name;
            Description = description;
            ForceSWDecoder = forceSWDecoder;
        }

        [JsonProperty("mediaSourceId")]
        public long MediaSourceId { get; }

        [JsonProperty("name")]
        public string? Name { get; }

        [JsonProperty("description")]
        public string? Description { get; }

        [JsonProperty("hasAudio")]
        public bool HasAudio { get; }

        [JsonProperty("mediaSourceType")]
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public MediaSourceType MediaSourceType { get; }
        
        [JsonProperty("stream")]
        public MediaStreams? MediaStream { get; }

        [JsonProperty("file")]
        public MediaFile? MediaFile { get; }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves the key out of written JSON when the value is false,
        /// so it appears only when true. Unlike the other properties, this one has a public setter
        /// and can change after construction.
        /// </summary>
        [JsonProperty("forceSWDecoder", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool ForceSWDecoder { get; set; }
    }
}
