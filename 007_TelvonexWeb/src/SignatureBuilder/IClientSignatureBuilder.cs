/*
 * Builds a signature string from a serial number and a client X.509 certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Web.SignatureBuilder
{
    public interface IClientSignatureBuilder
    {
        string BuildSignature(string serialNumber, X509Certificate2 clientCertificate);
    }
}
