/*
 * Handler contract for publish-subscribe messages: HandleMessageAsync returns a Task for each
 * message, and the inherited OnSubscriptionError receives failures.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public interface IMessageHandler<TChannel, in TMessage> : INotifySubscriptionError<TChannel>
    where TChannel : IPublishSubscribeChannel<TMessage>
    where TMessage : class, new()
{
    Task HandleMessageAsync(TMessage message, CancellationToken ct);
}
