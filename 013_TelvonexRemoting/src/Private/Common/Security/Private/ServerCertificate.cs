/*
 * Provides a peer certificate backed by a certificate handed in at construction.
 */
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    [SingleInstance]
    internal class ServerCertificate : PeerCertificate, IServerCertificate
    {
        private readonly X509Certificate2 certificate;

        public ServerCertificate(
            ISecurityService securityService,
            X509Certificate2 certificate) : base(securityService)
        {            
            Parameter.RequiresNotNull(certificate);
            this.certificate = certificate;
        }

        /// <summary>
        /// The base constructor runs before this field is assigned; this works only because the
        /// base reads the field lazily through this override.
        /// </summary>
        protected override X509Certificate2 InitCertificate() => certificate;
    }
}
