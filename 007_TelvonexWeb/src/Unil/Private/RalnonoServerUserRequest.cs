/*
 * Plain settable data holder of four strings with no validation; each property starts as null.
 */
using System.Security.Cryptography;

namespace Telvonex.Web.Unil.Private
{
    internal class RalnonoServerUserRequest
    {
        public string SerialNumber { get; set; }

        public string Password { get; set; }

        public string DeviceSignature { get; set; }

        public string ClientPublicKey { get; set; }
    }
}
