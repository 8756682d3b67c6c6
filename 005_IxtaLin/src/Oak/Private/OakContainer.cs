namespace IxtaLin.Oak.Private
{
    using Newtonsoft.Json;

    /// <summary>
    /// Maps the "oak" JSON field of a getOAK reply.
    /// </summary>
    internal class OakContainer
    {
        /// <summary>
        /// Gets or sets the OAK string.
        /// </summary>
        [JsonProperty("oak")]
        public string Oak { get; set; }
    }
}
