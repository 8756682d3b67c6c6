using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Web.DeviceSignalChannel;
using JetBrains.Annotations;

namespace Telvonex.Web.Unil
{
    /// <summary>
    /// What a UNIL user for a device is created from: the device's serial number, the user's
    /// password and salt, and the device's signature.
    /// </summary>
    public class CreateUserParameters
    {
        public CreateUserParameters(DeviceSerialNumber serialNumber, [NotNull] string password, [NotNull] string salt, [NotNull] IEnumerable<byte> signature)
        {
            Parameter.RequiresNotNullOrWhiteSpace(password);
            Parameter.RequiresNotNullOrWhiteSpace(salt);
            Parameter.RequiresNotNull(signature);

            SerialNumber = serialNumber;
            Password = password;
            Salt = salt;
            Signature = signature;
        }

        public DeviceSerialNumber SerialNumber { get; }

        public string Password { get; }

        public string Salt { get; }

        public IEnumerable<byte> Signature { get; }
    }
}
