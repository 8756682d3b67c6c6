/*
 * Supplies this peer's remoting certificates and key pair from ISecurityService, creating each one
 * on first access and reusing it for the life of the instance. The key pair and the public
 * certificate are both derived from the self-signed server certificate, so reading either of them
 * also creates that certificate first. The client certificate is fetched on its own.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Connection.Common.Security;
using PublicKey = Telvonex.Remoting.Connection.Common.Security.PublicKey;

namespace Telvonex.Remoting.Connection.Common
{
    [SingleInstance]
    internal class PeerCertificate : IPeerCertificate
    {
        private readonly Lazy<PublicPrivateKeyPair> publicPrivateKey;
        private readonly Lazy<X509Certificate2> certificate;
        private readonly Lazy<X509Certificate2> clientCertificate;
        private readonly Lazy<X509Certificate2> publicCertificate;

        public PeerCertificate(ISecurityService securityService)
        {
            // Lazy's default mode runs each factory once even under concurrent access and caches
            // any exception it throws, so a failed fetch is not retried.
            certificate = new Lazy<X509Certificate2>(securityService.GetRemotingSelfSignCertificate);
            clientCertificate = new Lazy<X509Certificate2>(securityService.GetRemotingSelfSignClientCertificate);
            publicPrivateKey = new Lazy<PublicPrivateKeyPair>(() => securityService.GetPublicPrivateKeyPair(certificate.Value));
            publicCertificate = new Lazy<X509Certificate2>(() => securityService.GetPublicCertificate(certificate.Value));
        }

        public PublicPrivateKeyPair PublicPrivateKeyPair
        {
            get { return publicPrivateKey.Value; }
        }

        public PublicKey PublicKey
        {
            get { return publicPrivateKey.Value.PublicKey; }
        }

        public X509Certificate2 Certificate
        {
            get { return certificate.Value; }
        }

        public X509Certificate2 ClientCertificate => clientCertificate.Value;

        public X509Certificate2 PublicCertificate => publicCertificate.Value;
    }
}
