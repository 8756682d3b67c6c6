using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

/// <summary>
/// Picks the connection that matches an incoming message's subject.
/// </summary>
internal interface IArrivingSubscriptionConnectionProvider
{
    /// <summary>
    ///     Returns a IConnection based on the subject of the incoming message.
    /// </summary>
    INatsConnection GetConnection(NatsMsg<byte[]> receivedMessage);
}
