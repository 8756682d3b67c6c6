
namespace Telvonex.Remoting.Common.Net
{
    /// <summary>
    /// The certificate validation policy for client 
    /// </summary>
    public interface ICertificateValidatorProvider
    {
        /// <summary>
        /// Returns the certificate validator; the logic that validates server certificate
        /// </summary>
        CertificateValidator GetCertificateValidator();
    }
}
