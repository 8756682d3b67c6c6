namespace IxtaLin.Nvr.Storage
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// The Nvr storage device.
    /// </summary>
    public class NvrStorageDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NvrStorageDevice"/> class.
        /// </summary>
        /// <param name="macAddress">MAC address of the selected device.</param>
        /// <param name="address">Address of the selected device.</param>
        /// <param name="description">Description of the storage device.</param>
        public NvrStorageDevice(string macAddress, string address, string description)
        {
            // All three values must be non-null. Empty strings are accepted.
            Parameter.RequiresNotNull(macAddress, nameof(macAddress));
            Parameter.RequiresNotNull(address, nameof(address));
            Parameter.RequiresNotNull(description, nameof(description));
            this.MacAddress = macAddress;
            this.Address = address;
            this.Description = description;
        }

        /// <summary>Gets the mac address of the storage device.</summary>
        public string MacAddress { get; }

        /// <summary>Gets the address of the storage device.</summary>
        public string Address { get; }

        /// <summary>Gets the description of the storage device.</summary>
        public string Description { get; }
    }
}
