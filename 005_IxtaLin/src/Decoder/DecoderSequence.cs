/*
 * Immutable JSON record of a sequence id, duration and name.
 */
using Newtonsoft.Json;

namespace IxtaLin.Decoder
{
    public class DecoderSequence
    {
        public DecoderSequence(long id, long duration, string name = null)
        {
            Id = id;
            Duration = duration;
            // A null name becomes an empty string, so the serialized name is never null.
            Name = name ?? string.Empty;
        }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("id")]
        public long Id { get; }

        [JsonProperty("duration")]
        public long Duration { get; }
    }
}
