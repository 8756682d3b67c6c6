using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages;

/// <summary>
/// Checks the headers of incoming legacy messages against the expected type.
/// </summary>
internal interface INatsMessageValidator
{
    /// <summary>
    ///     Validates if header and content of a message are correct.
    /// </summary>
    /// <exception cref="UnexpectedNatsMessageException">If the validation fails.</exception>
    void ValidateMessageHeaders(Msg message, Type messageType);

    /// <summary>
    /// Checks that a reply's headers fit its request and the expected reply type.
    /// </summary>
    void ValidateReplyMessageHeaders(Msg requestMessage, Msg replyMessage, Type replyMessageType);
}
