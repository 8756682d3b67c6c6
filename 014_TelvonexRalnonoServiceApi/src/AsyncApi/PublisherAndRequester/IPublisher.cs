/*
 * Sends a message on a publish-subscribe channel type; the cancellation token is optional.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.PublisherAndRequester;

public interface IPublisher<TChannel, in TMessage>
    where TChannel : IPublishSubscribeChannel<TMessage>
    where TMessage : class, new()
{
    Task PublishAsync(TMessage message, CancellationToken ct = default);
}
