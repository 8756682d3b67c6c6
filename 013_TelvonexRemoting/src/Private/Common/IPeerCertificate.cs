/*
 * Describes a peer's remoting identity: a certificate, a second public certificate, and a key pair
 * with its public key.
 */
namespace Telvonex.Remoting.Private.Common
{
    internal interface IPeerCertificate
    {
        Telvonex.Remoting.Private.Common.Security.PublicPrivateKeyPair PublicPrivateKeyPair { get; }

        Telvonex.Remoting.Private.Common.Security.PublicKey PublicKey { get; }

        System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; }

        System.Security.Cryptography.X509Certificates.X509Certificate2 PublicCertificate { get; }
    }
}
