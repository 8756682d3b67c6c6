/*
 * Immutable device switching state read from JSON: a mode plus three lists of device names, with a
 * placeholder for devices that report none.
 */
using System.Collections.Generic;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class DeviceSwitchingDto
    {
        /// <summary>
        /// Json.NET fills the get-only properties through this constructor.
        /// </summary>
        public DeviceSwitchingDto(
            SwitchingMode mode,
            IReadOnlyList<string> devices,
            IReadOnlyList<string> manualActiveDevices,
            IReadOnlyList<string> activeDevices)
        {
            Mode = mode;
            Devices = devices;
            ManualActiveDevices = manualActiveDevices;
            ActiveDevices = activeDevices;
        }

        /// <summary>
        /// A missing or null value throws JsonSerializationException, and the three lists below
        /// follow the same rule.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SwitchingMode Mode { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<string> Devices { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<string> ManualActiveDevices { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<string> ActiveDevices { get; }

        /// <summary>
        /// Builds a fresh instance on each access, with SwitchingMode.Unknown and empty lists;
        /// SystemDto substitutes it when deviceSwitching is null.
        /// </summary>
        public static DeviceSwitchingDto Missing => new DeviceSwitchingDto(
            mode: SwitchingMode.Unknown,
            devices: new List<string>(),
            manualActiveDevices: new List<string>(),
            activeDevices: new List<string>());
    }
}
