using Telvonex.Core.Contracts;

namespace IxtaLin.Nvr.Discovery
{
    /// <summary>
    /// Represents a device which has been discovered by the NVR.
    /// </summary>
    public class NvrDiscoveredDevice
    {
        /// <summary>
        /// Creates a new instance of <see cref="NvrDiscoveredDevice"/>.
        /// </summary>
        /// <param name="name">The name of the device.</param>
        /// <param name="deviceType">The type of the device.</param>
        /// <param name="address">The IP address of the device.</param>
        /// <param name="interfaceType">The type of interface the device has been discoverd through.</param>
        /// <param name="macAddress">The MAC address of the discovered device.</param>
        public NvrDiscoveredDevice(string name, string deviceType, string address, string interfaceType, string macAddress)
        {
            // Name may be empty but not null; every other field must be non-blank.
            Parameter.RequiresNotNull(name);
            Parameter.RequiresNotNullOrWhiteSpace(deviceType);
            Parameter.RequiresNotNullOrWhiteSpace(address);
            Parameter.RequiresNotNullOrWhiteSpace(interfaceType);
            Parameter.RequiresNotNullOrWhiteSpace(macAddress);

            this.Name = name;
            this.DeviceType = deviceType;
            this.Address = address;
            this.InterfaceType = interfaceType;
            this.MacAddress = macAddress;
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        public string DeviceType { get; }

        /// <summary>
        /// Gets the IP address of the device.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Gets the type of interface the discovered device was found on.
        /// </summary>
        public string InterfaceType { get; }

        /// <summary>
        /// Gets the MAC address of the device.
        /// </summary>
        public string MacAddress { get; }
    }
}
