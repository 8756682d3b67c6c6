using Newtonsoft.Json;

namespace IxtaLin.ApiDiscovery
{
    /// <summary>
    /// Holds information returned by BRANENOR API Discovery API for a BRANENOR API.
    /// </summary>
    public class ApiInformation
    {
        /// <summary>
        /// Creates a new instance of <see cref="ApiInformation"/> with the properties given in the <paramref name="id"/>,
        /// <paramref name="name"/>, <paramref name="version"/> and <paramref name="docLink"/>.
        /// </summary>
        /// <param name="id">The API identification string.</param>
        /// <param name="name">Developer friendly name of the API.</param>
        /// <param name="version">Current version of the API.</param>
        /// <param name="docLink">Link to the API documentation.</param>
        public ApiInformation(string id, string name, string version, string docLink)
        {
            Id = id;
            Name = name;
            Version = version;
            DocLink = docLink;
        }

        /// <summary>
        /// The API identification string.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }

        /// <summary>
        /// Developer friendly name of the API.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Current version of the API.
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; }

        /// <summary>
        /// Link to the API documentation.
        /// </summary>
        [JsonProperty("docLink")]
        public string DocLink { get; }

        /// <summary>
        /// String representation of the current API instance.
        /// </summary>
        /// <returns>A String</returns>
        public override string ToString()
        {
            // DocLink is left out of the text form.
            return $"Id: {Id}, Name: {Name}, Version: {Version}";
        }
    }
}
