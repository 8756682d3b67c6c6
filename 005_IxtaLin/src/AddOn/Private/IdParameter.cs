/*
 * Holds the id and optional generation that start, stop and uninstall send under params, and that
 * install, start and stop replies return as data.
 */
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    internal class IdParameter
    {
        public IdParameter(string id, int? generation)
        {
            Id = id;
            Generation = generation;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; }

        [JsonProperty(PropertyName = "generation")]
        public int? Generation { get; }
    }
}
