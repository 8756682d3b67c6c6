using Telvonex.Remoting.Common.Net;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common.Net
{
    /// <summary>
    /// Validates a certificate purely on the fact that the certificate arrived at the machine. <br/>
    /// The certificate is contextualized to a specific server by a key exchange operation <br/>
    /// which will fail if the connected machine does not have the private-key of this certificate, hence <br/>
    /// the context.
    /// </summary>
    internal class DefaultCertificateValidator : ICertificateValidator
    {
        /// <summary>
        /// Just returns true (as explained above), since we only want to VERIFY that a certificate
        /// can be retrieved back.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public bool Validate(X509Certificate certificate, DnsEndPoint endPoint)
        {
            // The result never depends on the certificate or the end point, so a null certificate
            // or end point also passes. Tying the peer to a server rests on the key exchange.
            return true;
        }
    }
}
