/*
 * Connects one request handler to a request/reply channel. Subscribing passes the connection a
 * local callback plus the handler. For each incoming request, the callback converts the bytes into
 * a validated TRequest and awaits the handler for a TReply. It then validates that reply and turns
 * it into bytes, which the callback returns to the connection. Unsubscribing uses the same
 * channel, request and reply types and the same ChannelAddress.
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
/// Subscription to receive and respond to requests from a request/response channel.
/// </summary>
/// <typeparam name="TChannel">The channel type.</typeparam>
/// <typeparam name="TRequest">The request type.</typeparam>
/// <typeparam name="TReply">The reply type.</typeparam>
internal sealed class RequestReplySubscription<TChannel, TRequest, TReply> : SubscriptionBase<TChannel> 
    where TChannel : IRequestReplyChannel<TRequest, TReply>
    where TRequest : class, new()
    where TReply : class, new()
{
    private readonly IRequestHandler<TChannel, TRequest, TReply> requestHandler;
    
    public RequestReplySubscription(IRequestHandler<TChannel, TRequest, TReply> requestHandler, 
                                    // Dependencies
                                    ILogger logger,
                                    IConnectionProvider connectionProvider,
                                    IObjectByteConverter objectByteConverter,
                                    IMessageTypeAttributeService messageTypeAttributeService,
                                    IMessagePayloadValidator messagePayloadValidator)
    : base(logger, connectionProvider, objectByteConverter, messageTypeAttributeService, messagePayloadValidator)
    {
        this.requestHandler = requestHandler;
    }

    protected override Task SubscribeToChannelAsync(IChannelConnection connection, CancellationToken ct)
    {
        return connection.SubscribeAsync<TChannel, TRequest, TReply>(ChannelAddress,
            MessageHandler,
            requestHandler,
            ct);

        // If converting the request throws, the handler never runs. If the handler or the reply
        // conversion throws, no bytes are returned and the exception propagates to the caller of
        // this callback. The handler receives the per-message token ctx.
        async Task<byte[]> MessageHandler(byte[] receivedRequestPayloadBytes, CancellationToken ctx)
        {
            TRequest receivedRequest = ConvertToValidatedMessage<TRequest>(receivedRequestPayloadBytes);

            TReply reply = await requestHandler.HandleRequestAsync(receivedRequest, ctx);

            return ValidateAndConvertToBytes(reply);
        }
    }

    protected override async Task UnsubscribeFromChannelAsync(IChannelConnection connection, CancellationToken ct)
    {
        await connection.UnsubscribeAsync<TChannel, TRequest, TReply>(ChannelAddress, ct);
    }
    
    protected override string GetHandledMessageInfo()
    {
        // Describes both directions in one string, shaped as "request A, reply B", where A and B
        // are whatever GetMessageInfo yields for TRequest and TReply.
        return $@"request {GetMessageInfo<TRequest>()}, reply {GetMessageInfo<TReply>()}";
    }
}
