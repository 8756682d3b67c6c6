using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages;

/// <summary>
/// Checks the headers of incoming messages against the expected type.
/// </summary>
internal interface INatsMessageValidator
{
    /// <summary>
    ///     Validates if header and content of a message are correct.
    /// </summary>
    /// <exception cref="UnexpectedNatsMessageException">If the validation fails.</exception>
    void ValidateMessageHeaders(NatsMsg<byte[]> message, Type messageType);

    /// <summary>
    /// Checks that a reply's headers fit its request and the expected reply type.
    /// </summary>
    void ValidateReplyMessageHeaders(NatsMsg<byte[]> requestMessage, NatsMsg<byte[]> replyMessage,
        Type replyMessageType);
}
