using Telvonex.Core.Contracts;

namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// The serial number of the device a signal channel is asked for, as the web service takes it.
    /// </summary>
    public struct DeviceSerialNumber
    {
        private readonly string serialNumber;

        public DeviceSerialNumber(string serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            this.serialNumber = serialNumber;
        }

        public static implicit operator string(DeviceSerialNumber deviceSerialNumber)
        {
            return deviceSerialNumber.ToString();
        }

        public override string ToString()
        {
            return serialNumber?.ToUpperInvariant() ?? string.Empty;
        }
    }
}
