/*
 * Supplies the default validator, which accepts a server certificate only when TLS reports no
 * policy errors; the chain and endpoint are never inspected.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Net
{
    internal class DefaultCertificateValidatorProvider : ICertificateValidatorProvider
    {
        public CertificateValidator GetCertificateValidator() => new CertificateValidator(Validate);

        /// <summary>
        /// Any single flag, such as a name mismatch or an untrusted chain, yields false.
        /// </summary>
        private static bool Validate(X509Certificate certificate, SslPolicyErrors errors, X509Chain certificateChain, DnsEndPoint endPoint)
            => errors == SslPolicyErrors.None;
    }
}
