/*
 * Exposes why, and with which exception, a byte-array subscription ended.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal interface INatsSubscriptionInfoProvider
{
    NatsSubEndResult GetSubscriptionEndResult(INatsSub<byte[]> subscription);
}
