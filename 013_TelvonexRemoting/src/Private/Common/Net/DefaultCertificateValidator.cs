/*
 * Implements the validator contract with a Validate that returns true for whatever certificate and
 * endpoint it receives.
 */
namespace Telvonex.Remoting.Private.Common.Net
{
    internal class DefaultCertificateValidator: Telvonex.Remoting.Common.Net.ICertificateValidator
    {
        public bool Validate(System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Net.DnsEndPoint endPoint)
        {
           return true;
        }
    }
}
