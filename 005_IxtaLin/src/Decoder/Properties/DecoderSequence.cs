using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Properties
{
    public class DecoderSequence
    {
        /// <summary>
        /// A null name is stored as empty, so Name is never null and always serializes as a string.
        /// </summary>
        public DecoderSequence(long id, long duration, string? name = null)
        {
            Id = id;
            Duration = duration;
            Name = name ?? string.Empty;
        }

        // "name" was optional and "can be added and updated for the convenience of the user". By omitting it we default to empty string.
        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("id")]
        public long Id { get; }

        [JsonProperty("duration")]
        public long Duration { get; }
    }
}
