using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;

/// <summary>
/// A byte-level transport for publish, request and subscribe calls. Serialization happens before
/// these calls and after them.
/// </summary>
[PublicAPI]
public interface IChannelConnection : IAsyncDisposable
{
    /// <summary>
    ///     The amount of time to wait for the connection to be drained when it is closed.
    /// </summary>
    public TimeSpan ConnectionDrainTimeoutTimeSpan { get; set; }

    /// <summary>
    ///     Establishes a connection to channel. Does not immediately throw an exception if the connection status is currently
    ///     "Connecting".
    /// </summary>
    /// <returns>Returns <see cref="Task" />.</returns>
    Task ConnectAsync(CancellationToken ct);

    /// <summary>
    ///     Creates a new subscription for a subscription channel to a specified address.
    ///     The channel type defines the messageType with which messages are deserialized.
    ///     Messages are automatically acknowledged when the method given by handler has finished. If the method does not return
    ///     within <see cref="NatsConstants.AckWaitInMilliSeconds" />, NATS may deliver the
    ///     message twice.
    /// </summary>
    /// <returns>Returns <see cref="Task" />.</returns>
    Task SubscribeAsync<TChannel, TMessage>(
        ChannelAddress channelAddress,
        Func<byte[], CancellationToken, Task> handler,
        INotifySubscriptionError<TChannel> errorHandler,
        CancellationToken ct)
        where TChannel : IPublishSubscribeChannel<TMessage>
        where TMessage : class, new();

    /// <summary>
    /// Removes the publish-subscribe subscription at this address for TChannel and TMessage.
    /// </summary>
    Task UnsubscribeAsync<TChannel, TMessage>(
        ChannelAddress channelAddress,
        CancellationToken ct)
        where TChannel : IPublishSubscribeChannel<TMessage>
        where TMessage : class, new();


    /// <summary>
    ///     Creates a subscription to a given address and immediately responds to requests. The channel type defines the
    ///     request- and reply-messageTypes with which messages are serialized and deserialized.
    /// </summary>
    /// <returns>Returns <see cref="Task" />.</returns>
    Task SubscribeAsync<TChannel, TRequest, TReply>(
        ChannelAddress channelAddress,
        Func<byte[], CancellationToken, Task<byte[]>> handler,
        INotifySubscriptionError<TChannel> errorHandler,
        CancellationToken ct)
        where TChannel : IRequestReplyChannel<TRequest, TReply>
        where TRequest : class, new()
        where TReply : class, new();

    /// <summary>
    /// Removes the request-reply subscription at this address for these request and reply types.
    /// </summary>
    Task UnsubscribeAsync<TChannel, TRequest, TReply>(
        ChannelAddress channelAddress,
        CancellationToken ct)
        where TChannel : IRequestReplyChannel<TRequest, TReply>
        where TRequest : class, new()
        where TReply : class, new();

    /// <summary>
    ///     Publishes a message to a channel address based on the channel type.
    /// </summary>
    /// <returns>Returns <see cref="Task" />.</returns>
    Task PublishAsync<TMessage>(
        ChannelAddress channelAddress,
        byte[] messageBytes,
        CancellationToken ct)
        where TMessage : class, new();

    /// <summary>
    ///     Publishes a request message to a channel address and returns a reply message to the specified type. The channel type
    ///     defines the request- and reply-messageTypes with which messages are serialized and deserialized.
    /// </summary>
    /// <returns>Returns a <see cref="Task{Reply}" />.</returns>
    Task<byte[]> RequestAsync<TRequest, TReply>(
        ChannelAddress channelAddress,
        byte[] requestAsBytes,
        CancellationToken ct)
        where TRequest : class, new()
        where TReply : class, new();
}
