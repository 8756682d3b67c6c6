/*
 * Supplies the connection layer with a CustomCertificateValidator delegate over a private static
 * callback. Each call returns a new delegate over the same stateless method.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common.Net
{
    class DefaultCustomCertificateValidatorProvider : ICustomCertificateValidatorProvider
    {
        public CustomCertificateValidator GetCustomCertificateValidator()
        {
            return new CustomCertificateValidator(Validate);
        }

        private static bool Validate(X509Certificate certificate, SslPolicyErrors errors, X509Chain certificateChain, DnsEndPoint endPoint)
        {
            return true;
        }
    }
}
