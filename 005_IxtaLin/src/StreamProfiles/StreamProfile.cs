using Newtonsoft.Json;

namespace IxtaLin.StreamProfiles
{
    /// <summary>
    /// Wire format of a stream profile. All three properties are required, so deserializing a
    /// profile without any of them throws.
    /// </summary>
    [JsonObject]
    public class StreamProfile
    {
        public StreamProfile(string name, string description, string parameters)
        {
            Name = name;
            Description = description;
            Parameters = parameters;
        }
        
        ///<summary>
        ///The name of the stream profile that is used as input in other methods.
        /// Spaces in the name will be padded with underscore characters.
        ///</summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        ///<summary>
        ///Description of the stream profile.
        ///</summary>
        [JsonProperty("description", Required = Required.Always)]
        public string Description { get; set; }

        ///<summary>
        ///Parameters for the stream profile are the same parameters that are sent as input
        /// in usual video requests.
        ///</summary>
        [JsonProperty("parameters", Required = Required.Always)]
        public string Parameters { get; set; }
    }
}
