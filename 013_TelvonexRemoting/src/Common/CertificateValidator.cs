/*
 * Declares the callback signature for judging a remote certificate, given its TLS policy errors,
 * its chain and the endpoint being contacted.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Common
{
    public delegate bool CertificateValidator(X509Certificate certificate, SslPolicyErrors errors, X509Chain certificateChain, DnsEndPoint endPoint);
}
