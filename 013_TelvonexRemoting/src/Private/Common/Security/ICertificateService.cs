/*
 * Supplies X509 certificates: the remoting self-signed one, a newly created self-signed one, and a
 * public certificate obtained from a given certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Security
{
    interface ICertificateService
    {
        X509Certificate2 GetRemotingSelfSignCertificate();
        X509Certificate2 CreateSelfSignCertificate();
        X509Certificate2 GetPublicCertificate(X509Certificate2 certificate);
    }
}
