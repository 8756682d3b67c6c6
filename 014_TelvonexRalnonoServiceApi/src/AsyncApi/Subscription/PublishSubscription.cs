/*
 * Connects one user message handler to a publish/subscribe channel. Subscribing gives the
 * connection a local byte-level callback along with the handler itself. The callback turns each
 * payload into a validated TMessage through the base class helper and then awaits the handler.
 * Subscribing and unsubscribing use the same channel and message types and the same
 * ChannelAddress.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;

/// <summary>
/// Subscription to receive messages from a publish/subscribe channel.
/// </summary>
/// <typeparam name="TChannel">The channel type.</typeparam>
/// <typeparam name="TMessage">The message type.</typeparam>
internal sealed class PublishSubscription<TChannel, TMessage> : SubscriptionBase<TChannel> 
    where TChannel : IPublishSubscribeChannel<TMessage> 
    where TMessage : class, new()
{
    private readonly IMessageHandler<TChannel, TMessage> messageHandler;

    public PublishSubscription(IMessageHandler<TChannel, TMessage> messageHandler,
                               // Dependencies
                               ILogger logger,
                               IConnectionProvider connectionProvider,
                               IObjectByteConverter objectByteConverter,
                               IMessageTypeAttributeService messageTypeAttributeService,
                               IMessagePayloadValidator messagePayloadValidator)
        : base(logger, connectionProvider, objectByteConverter, messageTypeAttributeService, messagePayloadValidator)
    {
        this.messageHandler = messageHandler;
    }

    /// <summary>
    /// The connection's task is returned directly, not awaited. The local function below is still
    /// usable here because C# lets local functions be declared after the return statement.
    /// </summary>
    protected override Task SubscribeToChannelAsync(IChannelConnection connection, CancellationToken ct)
    {
        return connection.SubscribeAsync<TChannel, TMessage>(ChannelAddress,
            MessageHandler,
            messageHandler,
            ct);

        // Runs once per received message. If conversion or validation throws, the handler is never
        // called and the exception goes back to whoever invoked this callback. The handler gets
        // the per-message token ctx, not the subscribe token ct.
        async Task MessageHandler(byte[] receivedMessagePayloadBytes, CancellationToken ctx)
        {
            TMessage receivedMessage = ConvertToValidatedMessage<TMessage>(receivedMessagePayloadBytes);

            await messageHandler.HandleMessageAsync(receivedMessage, ctx);
        }
    }

    protected override async Task UnsubscribeFromChannelAsync(IChannelConnection connection, CancellationToken ct)
    {
        await connection.UnsubscribeAsync<TChannel, TMessage>(ChannelAddress, ct);
    }

    protected override string GetHandledMessageInfo()
    {
        return GetMessageInfo<TMessage>();
    }
}
