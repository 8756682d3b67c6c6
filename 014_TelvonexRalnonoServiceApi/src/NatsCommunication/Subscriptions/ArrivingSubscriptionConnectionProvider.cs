/*
 * Returns the NATS connection that delivered a received message, so work triggered by that message
 * can use the same connection.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal class ArrivingSubscriptionConnectionProvider : IArrivingSubscriptionConnectionProvider
{
    public INatsConnection GetConnection(NatsMsg<byte[]> receivedMessage)
    {
        return receivedMessage.Connection;
    }
}
