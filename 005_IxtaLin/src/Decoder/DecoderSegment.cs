/*
 * Ties one media source id to an on-end action and a screen pane for JSON exchange.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace IxtaLin.Decoder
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
        /// The enum is written as its member name in camel case instead of a number, so renaming an
        /// enum member changes the JSON.
        /// </summary>
        [JsonProperty("actionOnPlaybackEnd")]
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public ActionOnPlaybackEnd ActionOnPlaybackEnd { get; }

        [JsonProperty("pane")]
        public DecoderPane Pane { get; }
    }
}
