/*
 * Registers publish and request handlers for a channel address in a MessageHandlerRegistry and
 * dispatches received NatsMsg byte-array messages to them asynchronously. The registry is a
 * parameter of every call, so the caller chooses which registry is used.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal interface IMessageHandlerService
{
    void AddPublishMessageHandler(
        ChannelAddress channelAddress,
        MessageHandlerRegistry messageHandlerRegistry,
        IPublishMessageHandler messageHandler);

    void AddRequestMessageHandler(
        ChannelAddress channelAddress,
        MessageHandlerRegistry messageHandlerRegistry,
        IRequestMessageHandler messageHandler);

    /// <summary>
    /// A handler is located by message type and by whether the channel is request-reply. The result
    /// separates a plain removal from the LastRemoved case.
    /// </summary>
    RemoveHandlerResult RemoveHandler(ChannelAddress channelAddress,
        MessageHandlerRegistry handlerRegistry,
        Type messageType, bool isRequestReply);

    Task HandleMessageAsync(
        ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress,
        NatsMsg<byte[]> receivedMessage,
        MessageHandlerRegistry messageHandlerRegistry, CancellationToken ct);
}
