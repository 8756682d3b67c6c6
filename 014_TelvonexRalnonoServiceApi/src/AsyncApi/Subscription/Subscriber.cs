/*
 * Creates and starts subscriptions for one channel type. It keeps the logger and the converter,
 * type-attribute and payload-validator services once. The same instances go into every
 * PublishSubscription or RequestReplySubscription it builds, so all subscriptions made by one
 * Subscriber share them. Each call builds a fresh subscription, awaits its SubscribeAsync, and
 * only then returns it as an IAsyncDisposable, so the caller receives an object that is already
 * subscribed. Both methods are explicit interface implementations, reachable only through
 * ISubscriber<TChannel>.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;

internal sealed class Subscriber<TChannel> : ISubscriber<TChannel> where TChannel : IChannel
{
    private readonly ILogger<TChannel> logger;
    private readonly IConnectionProvider connectionProvider;
    private readonly IObjectByteConverter objectByteConverter;
    private readonly IMessageTypeAttributeService messageTypeAttributeService;
    private readonly IMessagePayloadValidator messagePayloadValidator;

    public Subscriber(ILoggerFactory loggerFactory, 
                      IConnectionProvider connectionProvider, 
                      IObjectByteConverter objectByteConverter,
                      IMessageTypeAttributeService messageTypeAttributeService,
                      IMessagePayloadValidator messagePayloadValidator)
    {
        // The log category comes from the Subscriber's own TChannel, not from the channel type of
        // an individual subscription. Every subscription created here therefore logs under that
        // single category.
        logger = loggerFactory.CreateLogger<TChannel>();
        this.connectionProvider = connectionProvider;
        this.objectByteConverter = objectByteConverter;
        this.messageTypeAttributeService = messageTypeAttributeService;
        this.messagePayloadValidator = messagePayloadValidator;
    }

    // Must have its own definition matching TChannel, thus clearing constraints for the sake of the implementation (e.g. not requiring class or new() constraints here).
    async Task<IAsyncDisposable> ISubscriber<TChannel>.SubscribeAsync<TPublishSubscribeChannel, TMessage>(IMessageHandler<TPublishSubscribeChannel, TMessage> messageHandler, 
                                                                                                          CancellationToken ct)
    {
        // A new subscription object is built on every call, so subscribing twice with the same
        // handler produces two separate subscription objects.
        var subscription = new PublishSubscription<TPublishSubscribeChannel, TMessage>(messageHandler, 
                                                                                       logger, 
                                                                                       connectionProvider, 
                                                                                       objectByteConverter, 
                                                                                       messageTypeAttributeService,
                                                                                       messagePayloadValidator);
        // Awaited before returning. If subscribing throws, the exception reaches the caller and
        // the subscription object is never handed out.
        await subscription.SubscribeAsync(ct);
        return subscription;
    }
    
    // Must have its own definition matching TChannel, thus clearing constraints for the sake of the implementation (e.g. not requiring class or new() constraints here).
    async Task<IAsyncDisposable> ISubscriber<TChannel>.SubscribeAsync<TRequestReplyChannel, TRequest, TReply>(IRequestHandler<TRequestReplyChannel, TRequest, TReply> requestHandler, 
                                                                                                              CancellationToken ct)
    {
        // Same steps as the publish/subscribe case, using the request handler and both payload
        // types.
        var subscription = new RequestReplySubscription<TRequestReplyChannel, TRequest, TReply>(requestHandler, 
                                                                                                 logger,
                                                                                                 connectionProvider, 
                                                                                                 objectByteConverter, 
                                                                                                 messageTypeAttributeService,
                                                                                                 messagePayloadValidator);
        await subscription.SubscribeAsync(ct);
        return subscription;
    }
}
