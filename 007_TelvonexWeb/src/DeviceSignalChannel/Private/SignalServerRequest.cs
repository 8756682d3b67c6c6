/*
 * Request body for the device-signal-channel call, holding a user id, a serial number and a client
 * public key that are fixed at construction because the setters are private.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.Web.DeviceSignalChannel.Private
{
    internal class SignalServerRequest
    {
        public SignalServerRequest(int userId, string serialNumber, string clientPublicKey)
        {
            // Only the two strings are null-checked, and the integer user id is accepted as given.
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
