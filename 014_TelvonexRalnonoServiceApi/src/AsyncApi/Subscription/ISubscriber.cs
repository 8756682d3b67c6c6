using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;

/// <summary>
/// Creates subscriptions limited to channels of type TChannel. Each returned handle ends its
/// subscription when disposed.
/// </summary>
[PublicAPI]
public interface ISubscriber<in TChannel>
    where TChannel : IChannel
{
    /// <summary>
    ///     Asynchronously subscribes to a publish-subscribe channel with a corresponding message handler.
    /// </summary>
    /// <returns>A Task that returns an <see cref="IAsyncDisposable" />, used to unsubscribe.</returns>
    Task<IAsyncDisposable> SubscribeAsync<TPublishSubscribeChannel, TMessage>(
        IMessageHandler<TPublishSubscribeChannel, TMessage> messageHandler, CancellationToken ct = default)
        where TPublishSubscribeChannel : IPublishSubscribeChannel<TMessage>, TChannel
        where TMessage : class, new();

    /// <summary>
    ///     Asynchronously subscribes to a request-reply channel with a corresponding request handler.
    /// </summary>
    /// <returns>A Task that returns an <see cref="IAsyncDisposable" />, used to unsubscribe.</returns>
    Task<IAsyncDisposable> SubscribeAsync<TRequestReplyChannel, TRequest, TReply>(
        IRequestHandler<TRequestReplyChannel, TRequest, TReply> requestHandler, CancellationToken ct = default)
        where TRequestReplyChannel : IRequestReplyChannel<TRequest, TReply>, TChannel
        where TRequest : class, new()
        where TReply : class, new();
}
