/*
 * Serves as the base for peer certificates and defers all certificate work until first use. The
 * subclass supplies the certificate through InitCertificate. The key pair and the public-only
 * certificate are each derived from that certificate by the security service when first read, so
 * the first property access of any kind forces InitCertificate, and each Lazy caches its result.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    [SingleInstance]
    internal abstract class PeerCertificate : IPeerCertificate
    {
        private readonly Lazy<PublicPrivateKeyPair> publicPrivateKey;
        private readonly Lazy<X509Certificate2> certificate;
        private readonly Lazy<X509Certificate2> publicCertificate;

        protected PeerCertificate(ISecurityService securityService)
        {
            certificate = new Lazy<X509Certificate2>(InitCertificate);
            publicPrivateKey = new Lazy<PublicPrivateKeyPair>(() => securityService.GetPublicPrivateKeyPair(certificate.Value));
            publicCertificate = new Lazy<X509Certificate2>(() => securityService.GetPublicCertificate(certificate.Value));
        }

        /// <summary>
        /// Runs only from the certificate Lazy on first access, so it runs after the derived
        /// constructor has finished.
        /// </summary>
        protected abstract X509Certificate2 InitCertificate();

        public PublicPrivateKeyPair PublicPrivateKeyPair => publicPrivateKey.Value;

        public PublicKey PublicKey => publicPrivateKey.Value.PublicKey;

        public X509Certificate2 Certificate => certificate.Value;

        public X509Certificate2 PublicCertificate => publicCertificate.Value;
    }
}
