/*
 * Returns the NatsSubEndResult of a given byte-array subscription.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal interface INatsSubscriptionInfoProvider
{
    NatsSubEndResult GetSubscriptionEndResult(INatsSub<byte[]> subscription);
}
