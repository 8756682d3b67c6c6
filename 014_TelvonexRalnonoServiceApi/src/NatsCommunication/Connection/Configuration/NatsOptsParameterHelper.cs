using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;

/// <summary>
///     Helper class for creating nats connection parameters.
/// </summary>
internal static class NatsOptsParameterHelper
{
    /// <summary>
    ///     Creates a name to be used as client name when connecting to nats server.
    /// </summary>
    /// <param name="applicationInstanceId">The application instance id.</param>
    /// <returns>the name to be used as client name when connecting to nats server.</returns>
    /// <exception cref="ConnectionOptionsException">If any required parameter isn't set.</exception>
    public static string CreateClientName(ApplicationInstanceId applicationInstanceId)
    {
        // The default instance id is rejected because it would give every client the same name.
        if (applicationInstanceId == default(ApplicationInstanceId))
        {
            throw new ConnectionOptionsException("Application instance id is not set.");
        }

        return applicationInstanceId.ToString();
    }

    /// <summary>
    ///     Create a server name uri representing the on-box nats broker.
    /// </summary>
    /// <param name="port">the nats broker port.</param>
    /// <returns>a well-known uri for describing the on-box messaging broker.</returns>
    public static string CreateServerUri(int port)
    {
        try
        {
            var uri = new Uri($"tls://{IPAddress.Loopback}:{port}", UriKind.Absolute);

            return uri.AbsoluteUri;
        }
        catch (Exception ex)
        {
            // A port outside the range Uri accepts ends up here as a ConnectionOptionsException.
            throw new ConnectionOptionsException("Cannot create broker uri.", ex);
        }
    }

    /// <summary>
    ///     Create connection tls options from client certificate data.
    /// </summary>
    /// <param name="certInfo">The client tls options.</param>
    /// <param name="callback">The method used for validation of the nats server certificate.</param>
    public static NatsTlsOpts CreateTlsOpts(ClientTlsOptions certInfo, RemoteCertificateValidationCallback callback)
        => NatsTlsOpts.Default with
        {
            CertFile = certInfo.CertificateFilePath,
            KeyFile = certInfo.KeyFilePath,
            CaFile = certInfo.CertificateAuthorityFilePath,
            InsecureSkipVerify = false,
            ConfigureClientAuthentication = options =>
            {
                // Revocation is never checked.
                options.CertificateRevocationCheckMode = X509RevocationMode.NoCheck;
                // With an authority file the library's own chain check is used; only without one
                // does the injected callback decide whether the server certificate is accepted.
                if (certInfo.CertificateAuthorityFilePath is null)
                {
                    options.RemoteCertificateValidationCallback = callback;
                }

                return ValueTask.CompletedTask;
            }
        };
}
