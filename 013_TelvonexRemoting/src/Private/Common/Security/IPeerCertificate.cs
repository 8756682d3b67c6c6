/*
 * Bundles a peer's key material: a public/private key pair, a public key, and both a full and a
 * public X509 certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Security
{
    interface IPeerCertificate
    {
        PublicPrivateKeyPair PublicPrivateKeyPair { get;}
        PublicKey PublicKey { get; }
        X509Certificate2 Certificate { get; }
        X509Certificate2 PublicCertificate { get; }
    }
}
