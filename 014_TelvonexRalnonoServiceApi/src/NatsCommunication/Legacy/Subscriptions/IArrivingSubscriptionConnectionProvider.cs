using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions;

/// <summary>
/// Picks the legacy connection that matches an incoming message's subject.
/// </summary>
internal interface IArrivingSubscriptionConnectionProvider
{
    /// <summary>
    ///     Returns a IConnection based on the subject of the incoming message.
    /// </summary>
    IConnection GetConnection(Msg receivedMessage);
}
