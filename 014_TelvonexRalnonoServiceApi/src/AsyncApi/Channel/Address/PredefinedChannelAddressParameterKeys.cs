/*
 * Shared parameter key constants for channel address placeholders such as {nats-server-id}.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;

public static class PredefinedChannelAddressParameterKeys
{
    public const string NatsServerIdParameterKey = "nats-server-id";
}
