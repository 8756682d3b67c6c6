/*
 * Immutable request payload carrying a device serial number and a client public key, both checked
 * with Parameter.RequiresNotNull before the read-only properties are set.
 */
using Telvonex.Core.Contracts;


namespace Telvonex.Web.Data.Private
{
    internal class AcapVersionRequest
    {
        public AcapVersionRequest(string serialNumber, string clientPublicKey)
        {
            Parameter.RequiresNotNull(serialNumber);
            Parameter.RequiresNotNull(clientPublicKey);

            SerialNumber = serialNumber;
            ClientPublicKey = clientPublicKey;
        }


        public string SerialNumber { get; private set; }

        public string ClientPublicKey { get; private set; }
    }
}
