using System;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common
{
    /// <summary>
    /// The remoting certificate of this machine: its public part, its renewal on a port and its name.
    /// </summary>
    internal interface ICertificateManagementService
    {
        X509Certificate2 GetPublicCertificate();

        (bool bindingSuccess, DateTime? date) RenewRemotingCertificate(int port);

        (string name, DateTime? validFrom) GetRemotingCertificateNameAndValidFromDate();
    }
}
