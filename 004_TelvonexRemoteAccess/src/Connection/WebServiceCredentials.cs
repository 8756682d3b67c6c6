using System.Security.Cryptography.X509Certificates;
using Telvonex.Web.OAuth;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// Defines certificate and OAuth credentials to be used when interacting with web services
    /// </summary>
    public class WebServiceCredentials
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceCredentials"/> class.
        /// </summary>
        /// <param name="certificate">The certificate to be used when establishing client certificate based connection.</param>
        /// <param name="tokenCredentials">The OAuth credentials to be passed as a Bearer authorization header.</param>
        public WebServiceCredentials(X509Certificate2 certificate, TokenCredentials tokenCredentials)
        {
            // Neither argument is checked here, so either the certificate or the token credentials
            // may be null and users must allow for that.
            this.Certificate = certificate;
            // Both values are fixed at construction and can only change by creating a new
            // instance.
            this.TokenCredentials = tokenCredentials;
        }

        /// <summary>
        /// Gets the TLS Client Authentication certificate.
        /// </summary>
        /// <value>The certificate.</value>
        public X509Certificate2 Certificate { get; private set; }

        /// <summary>
        /// Gets the OAuth token credentials.
        /// </summary>
        /// <value>The token credentials.</value>
        public TokenCredentials TokenCredentials { get; private set; }
    }
}
