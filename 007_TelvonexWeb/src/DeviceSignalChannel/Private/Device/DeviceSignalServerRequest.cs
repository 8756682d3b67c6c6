/*
 * Immutable body for the device signal channel request: a numeric user id plus a serial number and
 * a client public key, the two strings checked with Parameter.RequiresNotNull.
 */
using Telvonex.Core.Contracts;


namespace Telvonex.Web.DeviceSignalChannel.Private.Device
{
    internal class DeviceSignalServerRequest
    {
        public DeviceSignalServerRequest(int userId, string serialNumber, string clientPublicKey)
        {
            Parameter.RequiresNotNull(serialNumber);
            Parameter.RequiresNotNull(clientPublicKey);

            UserId = userId;
            SerialNumber = serialNumber;
            ClientPublicKey = clientPublicKey;
        }


        public int UserId { get; private set; }

        public string SerialNumber { get; private set; }

        public string ClientPublicKey { get; private set; }
    }
}
