/*
 * Declares X509Certificate2 operations. It gets or creates self-signed server and client
 * certificates, reads a stored one, and derives a public certificate from a given one. It also
 * removes a certificate, binds or unbinds a thumbprint on a port, and returns a certificate name
 * with an optional valid-from date.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common.Security
{
    public interface ICertificateService
    {
        X509Certificate2 GetRemotingSelfSignCertificate();
        X509Certificate2 GetRemotingSelfSignClientCertificate();
        X509Certificate2 CreateSelfSignCertificate();
        X509Certificate2 CreateSelfSignClientCertificate();
        X509Certificate2 GetStoredAdminRemotingSelfSignCertificate();
        X509Certificate2 GetPublicCertificate(X509Certificate2 certificate);
        bool RemoveCertificate();
        bool UnbindCertificate(int port);
        bool BindCertificate(int port, string certThumbprint);
        (string name, DateTime? validFrom) GetRemotingCertificateNameAndValidFromDate();
    }
}
