/*
 * Root of the network info, holding the system-wide settings and the device list, both required.
 * Each list element is typed BaseDeviceDto, which BaseDeviceDtoConverter.CanConvert matches.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class NetworkInfoDto
    {
        public NetworkInfoDto(SystemDto system, IReadOnlyList<BaseDeviceDto> devices)
        {
            System = system;
            Devices = devices;
        }

        [JsonProperty(Required = Required.Always)]
        public SystemDto System { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<BaseDeviceDto> Devices { get; }
    }
}
