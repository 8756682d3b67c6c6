/*
 * Replying side of the version 1 sync-components request channel. The constructor hands its typed
 * logger to the injected subject, which needs one before use. Subscribing and unsubscribing pass
 * straight through, fixing the request and reply types to SyncComponentsRequestV1 and
 * SyncComponentsReplyV1. Only one subscription can be active at a time, and handler failures reach
 * errorCallback rather than the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;
using Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Owner;

internal class SyncComponentsRequestsChannelV1 : ISyncComponentsRequestsChannelV1, IOwnerChannel
{
    private readonly INatsSubject natsSubject;

    public SyncComponentsRequestsChannelV1(ILogger<SyncComponentsRequestsChannelV1> logger, INatsSubject natsSubject)
    {
        natsSubject.Logger = logger;
        this.natsSubject = natsSubject;
    }

    public async Task StartSubscribeAndReplyAsync(Func<SyncComponentsRequestV1, SyncComponentsReplyV1> messageHandlerFunc, Action<Exception>? errorCallback = null, CancellationToken ct = default)
        => await natsSubject.StartSubscribeAndReplyAsync(messageHandlerFunc, errorCallback, ct);

    public void Unsubscribe()
        => natsSubject.UnsubscribeFromSubject();
}
