/*
 * Builds NATS.Client Options for an application instance asynchronously. It also exposes a
 * NewClientCertificate event that carries NewCertificateEventArgs to its subscribers.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Status;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Configuration;

internal interface IConnectionOptionsProvider
{
    Task<Options> GetOptionsAsync(ApplicationInstanceId applicationInstanceId, CancellationToken ct);
    event EventHandler<NewCertificateEventArgs> NewClientCertificate;
}
