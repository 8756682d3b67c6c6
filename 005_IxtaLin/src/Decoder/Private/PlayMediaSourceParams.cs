/*
 * Request body of playMediaSource. It names a media source for each of three resolutions and adds
 * a resume timeout, a priority and a combine flag.
 */
using IxtaLin.Decoder.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace IxtaLin.Decoder.Private
{
    internal class PlayMediaSourceParams
    {
        /// <summary>
        /// Single-id form used by DecoderClient. The same id fills the high, medium and low slots,
        /// priority is High, and combineMediaSources is false.
        /// </summary>
        public PlayMediaSourceParams(long mediaSourceId, uint resumeTimeoutInSeconds)
            : this(mediaSourceId, mediaSourceId, mediaSourceId, resumeTimeoutInSeconds, DecoderPriority.High, false)
        { }
        
        public PlayMediaSourceParams(long highResolutionId, long mediumResolutionId, long lowResolutionId, uint resumeTimeoutInSeconds, DecoderPriority priority, bool combinedMediaSources)
        {
            HighResolutionId = highResolutionId;
            MediumResolutionId = mediumResolutionId;
            LowResolutionId = lowResolutionId;
            ResumeTimeoutInSeconds = resumeTimeoutInSeconds;
            Priority = priority;
            CombineMediaSources = combinedMediaSources;
        }

        [JsonProperty("highResolutionId")]
        public long HighResolutionId { get; }
        
        [JsonProperty("mediumResolutionId")]
        public long MediumResolutionId { get; }
        
        [JsonProperty("lowResolutionId")]
        public long LowResolutionId { get; }
        
        [JsonProperty("resumeTimeout")]
        public uint ResumeTimeoutInSeconds { get; }

        /// <summary>
        /// Sent as a camel-case string rather than a number, so DecoderPriority.High is written as
        /// "high".
        /// </summary>
        [JsonProperty("priority")]
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public DecoderPriority Priority { get; } 
        
        [JsonProperty("combineMediaSources")]
        public bool CombineMediaSources { get; }
    }
}
