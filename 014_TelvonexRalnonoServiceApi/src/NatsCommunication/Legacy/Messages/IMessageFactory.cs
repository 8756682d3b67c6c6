using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages;

/// <summary>
/// Builds legacy Msg objects with headers that match the header version.
/// </summary>
internal interface IMessageFactory
{
    /// <summary>
    ///     Creates a Msg with a default header or a header with a correlationId if specified. Also also applies
    ///     default objects (serializer, header, etc.) based on the headerVersion.
    /// </summary>
    public Msg CreateMessage(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, byte[] data,
        SemVer messageVersion, MessageId messageId, SemVer headerVersion, string? correlationId = null);

    /// <summary>
    ///     Sets the message correlation- and requestId and creates the header based on the parameters of the requestMessage.
    /// </summary>
    public Msg CreateReplyMessageFromRequestMessage(
        ApplicationInstanceId applicationInstanceId,
        Msg requestMessage,
        byte[] data,
        Type replyMessageType);

    /// <summary>
    /// Builds a reply that carries only a status code and message, for a request that failed
    /// validation.
    /// </summary>
    public Msg CreateReplyMessageFromInvalidRequestMessage(
        ApplicationInstanceId applicationInstanceId,
        Msg requestMessage,
        SemVer headerVersion,
        HeaderReplyStatusCode statusCode,
        string statusMessage);
}
