/*
 * Ties the user-side sync-components channel to the same request subject the owner side uses,
 * passing the channel-building function on to the base class.
 */
#pragma warning disable SA1118

using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Factories;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.User;

internal class SyncComponentsRequestsChannelV1Factory : UserChannelFactoryBase<ISyncComponentsRequestsChannelV1>
{
    public override string Subject => NatsAdminSubjects.SyncComponentsRequestSubject;

    public SyncComponentsRequestsChannelV1Factory(Func<INatsSubject, ISyncComponentsRequestsChannelV1> channelProviderFunc)
        : base(channelProviderFunc)
    {
    }
}
