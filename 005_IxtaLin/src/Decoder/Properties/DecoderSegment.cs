/*
 * Ties a media source, by its id, to a DecoderPane and to the action taken when playback ends.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace IxtaLin.Decoder.Properties
{
    public class DecoderSegment
    {
        public DecoderSegment(long mediaSourceId, ActionOnPlaybackEnd actionOnPlaybackEnd, DecoderPane pane)
        {
            MediaSourceId = mediaSourceId;
            ActionOnPlaybackEnd = actionOnPlaybackEnd;
            Pane = pane;
        }

        [JsonProperty("mediaSourceId")]
        public long MediaSourceId { get; }
        
        /// <summary>
        /// StringEnumConverter with CamelCaseNamingStrategy writes the enum member name as
        /// camelCase text rather than a number, so renaming a member changes the JSON.
        /// </summary>
        [JsonProperty("actionOnPlaybackEnd")]
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public ActionOnPlaybackEnd ActionOnPlaybackEnd { get; }
        
        [JsonProperty("pane")]
        public DecoderPane Pane { get; }
    }
}
