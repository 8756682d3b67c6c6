using Telvonex.Core.Contracts;
using Newtonsoft.Json;

namespace IxtaLin.Nvr.ExternalDevice
{
    /// <summary>
    /// A class containing all the data needed to add an external device to VMS
    /// </summary>
    public sealed class ExternalDeviceDto
    {
        /// <summary>
        /// Constructs a <see cref="ExternalDeviceDto"/> that holds all the information needed
        /// to add an external device to Vms
        /// </summary>
        /// <param name="id">An identifier that has to be unique.</param>
        /// <param name="serialNumber">Optional serial number.</param>
        /// <param name="description">An optional description of the device</param>
        /// <param name="address">The address of the device, local IP address recommended.</param>
        /// <param name="userName">Optional user name.</param>
        /// <param name="password">Optional user password.</param>
        public ExternalDeviceDto(string id, string serialNumber = null, string description = null, string address = null, string userName = null, string password = null)
        {
            // The identifier is the only required value, so it is checked before any property is
            // set; a null, empty or whitespace-only id is rejected here and no instance is built.
            Parameter.RequiresNotNullOrWhiteSpace(id);

            // All properties are get-only and set once here, so the object cannot change after
            // construction and can be shared freely.
            Id = id;
            // The optional values are stored exactly as passed, with no trimming or checks, so
            // null stays null and callers must handle a missing serial number, description,
            // address, user name or password themselves.
            SerialNumber = serialNumber;
            Description = description;
            Address = address;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// Id of the device.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Optional serial number.
        /// </summary>
        public string SerialNumber { get; }

        /// <summary>
        /// Optional description of the device
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// The address of the device.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Optional User name.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Optional User password.
        /// </summary>
        public string Password { get; }
    }
}
