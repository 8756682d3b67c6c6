namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// A channel on which messages of type TMessage are published to every subscriber.
/// </summary>
public interface IPublishSubscribeChannel<TMessage> : IChannel
{
}
