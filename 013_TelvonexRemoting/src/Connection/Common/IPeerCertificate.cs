/*
 * Exposes read-only key material: a public/private key pair, a public key, and three
 * X509Certificate2 properties named for the main, client and public certificates.
 */
using Telvonex.Remoting.Connection.Common.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Common
{
    internal interface IPeerCertificate
    {
        PublicPrivateKeyPair PublicPrivateKeyPair { get; }
        Security.PublicKey PublicKey { get; }
        X509Certificate2 Certificate { get; }
        X509Certificate2 ClientCertificate { get; }
        X509Certificate2 PublicCertificate { get; }
    }
}
