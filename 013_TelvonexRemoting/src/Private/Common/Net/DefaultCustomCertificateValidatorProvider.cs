/*
 * Supplies a CustomCertificateValidator delegate whose check ignores the certificate, policy
 * errors, chain and endpoint it is given and returns true on every call.
 */
using Telvonex.Remoting.Common.Net;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common.Net
{
    internal class DefaultCustomCertificateValidatorProvider : ICustomCertificateValidatorProvider
    {
        /// <summary>
        /// Each call returns a new delegate over the same static Validate method.
        /// </summary>
        public CustomCertificateValidator GetCustomCertificateValidator() => Validate;

        /// <summary>
        /// Implementation of validation of our self-signed certificate.
        /// </summary>
        private static bool Validate(X509Certificate certificate, SslPolicyErrors errors, X509Chain certificateChain, DnsEndPoint endPoint)
        {
            return true;
        }
    }
}
