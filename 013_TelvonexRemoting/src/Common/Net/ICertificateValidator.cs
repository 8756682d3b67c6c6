/*
 * Contract for deciding whether a certificate is accepted for a given DNS endpoint.
 */
namespace Telvonex.Remoting.Common.Net
{
    public interface ICertificateValidator
    {
        bool Validate(System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Net.DnsEndPoint endPoint);
    }
}
