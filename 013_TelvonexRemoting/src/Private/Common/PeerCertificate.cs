/*
 * Lazily builds and caches a self-signed remoting certificate, the key pair taken from it, and a
 * public certificate derived from it, all obtained from the security service. Construction does no
 * work. The key pair and public certificate both read the certificate first, so reading either one
 * also creates the certificate.
 */
namespace Telvonex.Remoting.Private.Common
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class PeerCertificate: IPeerCertificate
    {
        private readonly System.Lazy<Telvonex.Remoting.Private.Common.Security.PublicPrivateKeyPair> publicPrivateKey;
        private readonly System.Lazy<System.Security.Cryptography.X509Certificates.X509Certificate2> certificate;
        private readonly System.Lazy<System.Security.Cryptography.X509Certificates.X509Certificate2> publicCertificate;

        public PeerCertificate(Telvonex.Remoting.Private.Common.Security.ISecurityService securityService)
        {
            // Lazy<T> built this way runs each factory at most once, even when read from several
            // threads at once. If a factory throws, the exception is cached and thrown again on
            // every later read.
            certificate = new System.Lazy<System.Security.Cryptography.X509Certificates.X509Certificate2>(() => securityService.GetRemotingSelfSignCertificate());

            publicPrivateKey = new System.Lazy<Telvonex.Remoting.Private.Common.Security.PublicPrivateKeyPair>(() => securityService.GetPublicPrivateKeyPair(certificate.Value));

            publicCertificate =new System.Lazy<System.Security.Cryptography.X509Certificates.X509Certificate2>(() => securityService.GetPublicCertificate(certificate.Value));
        }

        public Telvonex.Remoting.Private.Common.Security.PublicPrivateKeyPair PublicPrivateKeyPair => publicPrivateKey.Value;

        /// <summary>
        /// Reading this builds the key pair, and through it the certificate.
        /// </summary>
        public Telvonex.Remoting.Private.Common.Security.PublicKey PublicKey => publicPrivateKey.Value.PublicKey;

        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate =>  certificate.Value;

        public System.Security.Cryptography.X509Certificates.X509Certificate2 PublicCertificate => publicCertificate.Value;
    }
}
