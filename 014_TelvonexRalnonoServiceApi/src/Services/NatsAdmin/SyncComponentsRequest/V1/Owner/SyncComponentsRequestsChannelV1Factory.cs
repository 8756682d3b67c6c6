/*
 * Ties the owner-side sync-components channel to the shared request subject; the base class is
 * given the function that builds the channel from an INatsSubject.
 */
#pragma warning disable SA1118

using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Factories;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Owner;

internal class SyncComponentsRequestsChannelV1Factory : OwnerChannelFactoryBase<ISyncComponentsRequestsChannelV1>
{
    public override string Subject => NatsAdminSubjects.SyncComponentsRequestSubject;

    public SyncComponentsRequestsChannelV1Factory(Func<INatsSubject, ISyncComponentsRequestsChannelV1> channelProviderFunc)
        : base(channelProviderFunc)
    {
    }
}
