/*
 * Gets the connection for a received legacy NATS message by reading it from the subscription that
 * the message arrived on.
 */
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions
{
    internal class ArrivingSubscriptionConnectionProvider : IArrivingSubscriptionConnectionProvider
    {
        public IConnection GetConnection(Msg receivedMessage)
        {
            return receivedMessage.ArrivalSubscription.Connection;
        }
    }
}
