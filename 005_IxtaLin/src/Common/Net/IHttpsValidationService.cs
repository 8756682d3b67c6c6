using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Validates that HTTPS is possible
    /// </summary>
    public interface IHttpsValidationService
    {
        /// <summary>
        /// Validates the response certificate (from camera) on the request based on empty/populated setting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="certificate">The certificate</param>
        /// <param name="chain">The chain.</param>
        /// <param name="sslPolicyErrors">The SSL policy errors.</param>
        /// <returns>The validation response.</returns>
        bool ValidateCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors);
    }
}
