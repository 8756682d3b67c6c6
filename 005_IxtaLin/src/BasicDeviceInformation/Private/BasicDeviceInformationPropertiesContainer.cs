/*
 * Wraps the reply's propertyList object, and Required.Always makes deserialization fail if that
 * member is missing or null.
 */
namespace IxtaLin.BasicDeviceInformation.Private
{
    using Newtonsoft.Json;

    internal class BasicDeviceInformationPropertiesContainer
    {
        [JsonProperty("propertyList", Required = Required.Always)]
        public BasicDeviceInformationProperties Properties { get; set; }
    }
}
