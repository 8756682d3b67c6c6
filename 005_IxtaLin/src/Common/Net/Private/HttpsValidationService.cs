namespace IxtaLin.Common.Net.Private
{
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Accepts the device's certificate: devices commonly present self-signed certificates, and
    /// HTTPS is used for transport encryption (a stricter service can be handed in instead).
    /// </summary>
    internal class HttpsValidationService : IHttpsValidationService
    {
        public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }
    }
}
