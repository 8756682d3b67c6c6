namespace Telvonex.Web.DynamicDns
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Core.Contracts;

    /// <summary>Defines the device to register on dynamic DNS.</summary>
    [ExcludeFromCodeCoverage]
    public class DnsDevice
    {
        /// <summary>Creates an instance of the <see cref="DnsDevice" /> type by specifying the serial number of the
        /// device together with a hostname (without domain).</summary>
        /// <param name="serialNumber">The serial number of the device.</param>
        /// <param name="hostName">The hostname to use (without domain).</param>
        public DnsDevice(string serialNumber, string hostName)
        {
            // The serial number must contain non-whitespace text, but the hostname is only checked
            // for null, so an empty hostname is accepted.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNull(hostName);

            this.SerialNumber = serialNumber;
            // Both values stay fixed after construction because the setters are private.
            this.HostName = hostName;
        }

        /// <summary>Gets the serial number of the device.</summary>
        public string SerialNumber { get; private set; }

        /// <summary>Gets the hostname that the device shall be registered with.</summary>
        public string HostName { get; private set; }
    }
}
