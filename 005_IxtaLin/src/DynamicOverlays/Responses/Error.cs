using Newtonsoft.Json;

namespace IxtaLin.DynamicOverlays.Responses
{
    /// <summary>
    /// Error payload shape, kept as declared.
    /// </summary>
    internal class Error
    {
        [JsonProperty("code")]
        public Overlays Code { get; }

        [JsonProperty("message")]
        public Overlays Message { get; }
    }
}
