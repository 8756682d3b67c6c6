using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages;

/// <summary>
/// Builds NatsMsg objects with headers that match the header version. The connection is passed in
/// for use when the message is created.
/// </summary>
internal interface IMessageFactory
{
    /// <summary>
    ///     Creates a Msg with a default header or a header with a correlationId if specified. Also also applies
    ///     default objects (serializer, header, etc.) based on the headerVersion.
    /// </summary>
    NatsMsg<byte[]> CreateMessage(
        ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress,
        INatsConnection connection,
        byte[] data,
        SemVer messageVersion, MessageId messageId, SemVer headerVersion, string? correlationId = null);

    /// <summary>
    ///     Sets the message correlation- and requestId and creates the header based on the parameters of the requestMessage.
    /// </summary>
    NatsMsg<byte[]> CreateReplyMessageFromRequestMessage(
        ApplicationInstanceId applicationInstanceId,
        NatsMsg<byte[]> requestMessage,
        byte[] data,
        Type replyMessageType);

    /// <summary>
    /// Builds a reply that carries only a status code and message, for a request that failed
    /// validation.
    /// </summary>
    NatsMsg<byte[]> CreateReplyMessageFromInvalidRequestMessage(
        ApplicationInstanceId applicationInstanceId,
        NatsMsg<byte[]> requestMessage,
        SemVer headerVersion,
        HeaderReplyStatusCode statusCode,
        string statusMessage);
}
