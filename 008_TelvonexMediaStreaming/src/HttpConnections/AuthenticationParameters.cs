namespace Telvonex.MediaStreaming.HttpConnections
{
    using System.Net;
    using System.Net.Security;

    /// <summary>
    /// The parameters used for authentication an HTTP client connection.
    /// </summary>
    public class AuthenticationParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationParameters"/> class.
        /// </summary>
        /// <param name="credentials">The credentials used to authentication a connection.</param>
        /// <param name="allowBasic">Parameter to determine if basic authentication is allowed.</param>
        /// <param name="remoteCertificateValidationCallback">A callback for the authentication of an SSL connections.</param>
        public AuthenticationParameters(NetworkCredential credentials, bool allowBasic = false, RemoteCertificateValidationCallback remoteCertificateValidationCallback = null)
        {
            // Credentials may be null, and ConnectionRequestService then sends no Authorization
            // header. The callback is required only for HTTPS connections.
            this.Credentials = credentials;
            this.AllowBasic = allowBasic;
            this.RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
        }

        /// <summary>
        /// Gets the credentials used to authentication a connection.
        /// </summary>
        public NetworkCredential Credentials { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the use of basic authentication is allowed.
        /// </summary>
        public bool AllowBasic { get; private set; }

        /// <summary>
        /// Gets a callback for the authentication of an SSL connections.
        /// </summary>
        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; private set; }
    }
}
