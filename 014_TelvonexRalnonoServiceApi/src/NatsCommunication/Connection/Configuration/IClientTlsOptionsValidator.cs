using System.Security.Cryptography.X509Certificates;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;

/// <summary>
/// Rejects TLS options whose client certificate chain is longer than allowed.
/// </summary>
internal interface IClientTlsOptionsValidator
{
    /// <summary>
    ///     Checks if the client certificate chain contains more certificates than allowed.
    /// </summary>
    void ValidateClientTlsOptions(ClientTlsOptions tlsOpts, ApplicationInstanceId applicationInstanceId);
}
