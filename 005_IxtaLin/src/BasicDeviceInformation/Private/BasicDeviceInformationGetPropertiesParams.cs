/*
 * Holds the getProperties request parameters, with wire property names serialized as propertyList.
 * The client reuses the same list to filter the parsed reply.
 */
namespace IxtaLin.BasicDeviceInformation.Private
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    internal class BasicDeviceInformationGetPropertiesParams
    {
        public BasicDeviceInformationGetPropertiesParams(IReadOnlyList<string> properties)
        {
            this.Properties = properties;
        }

        [JsonProperty("propertyList")]
        public IReadOnlyList<string> Properties { get; private set; }
    }
}
