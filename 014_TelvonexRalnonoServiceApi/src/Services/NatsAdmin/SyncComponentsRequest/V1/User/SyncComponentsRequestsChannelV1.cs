/*
 * Requesting side of the version 1 sync-components request channel. The constructor gives the
 * injected subject its logger. RequestAsync passes through with fixed request and reply types, so
 * a reply is returned only after its version header passes validation, and transient NATS errors
 * are retried until the token is cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;
using Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.User;

internal class SyncComponentsRequestsChannelV1 : ISyncComponentsRequestsChannelV1, IUserChannel
{
    private readonly INatsSubject natsSubject;

    public SyncComponentsRequestsChannelV1(ILogger<SyncComponentsRequestsChannelV1> logger, INatsSubject natsSubject)
    {
        natsSubject.Logger = logger;
        this.natsSubject = natsSubject;
    }

    public Task<SyncComponentsReplyV1?> RequestAsync(SyncComponentsRequestV1 requestV1, CancellationToken ct = default)
        => natsSubject.RequestAsync<SyncComponentsRequestV1, SyncComponentsReplyV1>(requestV1, ct);
}
