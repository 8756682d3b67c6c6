/*
 * Decides whether a presented certificate is accepted; the signature fits the
 * RemoteCertificateValidationCallback delegate from System.Net.Security.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Certificate;

internal interface ICertificateValidator
{
    bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors);
}
