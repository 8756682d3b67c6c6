/*
 * Extension steps that fill a NATS Options object for a TLS connection to a broker on the local
 * machine, turning bad input into ConnectionOptionsException.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Configuration;

internal static class OptionsExtensions
{
    public static void SetClientName(this Options options, ApplicationInstanceId applicationInstanceId)
    {
        if (applicationInstanceId == default)
        {
            throw new ConnectionOptionsException("Application instance id is not set.");
        }

        options.Name = applicationInstanceId.ToString();
    }

    public static void SetServerUri(this Options options, int port)
    {
        try
        {
            var uri = new Uri($"tls://127.0.0.1:{port}", UriKind.Absolute);
            options.Url = uri.AbsoluteUri;
        }
        catch (Exception ex)
        {
            throw new ConnectionOptionsException("Cannot create broker uri.", ex);
        }
    }

    public static void SetCertificateSettings(this Options options, X509Certificate2 clientCertificate, RemoteCertificateValidationCallback callback)
    {
        options.AddCertificate(clientCertificate);
        options.Secure = true;
        // Revocation lookup is off, so acceptance of the server certificate rests on the given
        // callback.
        options.CheckCertificateRevocation = false;
        options.TLSRemoteCertificationValidationCallback = callback;
    }

    public static void SetReconnectSettings(this Options options)
    {
        options.AllowReconnect = true;
        // ReconnectForever removes the limit on reconnect attempts.
        options.MaxReconnect = Options.ReconnectForever;
    }
}
