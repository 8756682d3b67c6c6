using System.Security.Cryptography.X509Certificates;
using Telvonex.Remoting.Private.Common.Security;
using Telvonex.Remoting.Private.Common.Security.Private;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// One instance is shared, so the certificate is set up once for every client connection.
    /// </summary>
    [SingleInstance]
    internal class ClientCertificate : PeerCertificate, IClientCertificate
    {
        private readonly ISecurityService securityService;

        public ClientCertificate(ISecurityService securityService)
            : base(securityService)
        {
            this.securityService = securityService;
        }

        protected override X509Certificate2 InitCertificate()
        {
            // Use self-signed certs for clients to solve the problem with intermediate and root dev certificate hell
            return securityService.GetRemotingSelfSignCertificate();
        }
    }
}
