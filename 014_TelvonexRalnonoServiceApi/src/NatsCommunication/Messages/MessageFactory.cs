/*
 * Builds outgoing NATS messages with byte payloads: ordinary messages on a given channel address,
 * and replies that go to a request's ReplyTo subject. The injected header factory fills in the
 * headers. For replies to valid requests, the header version, message version and message id come
 * from the reply type through the attribute service. A correlation id is taken from the caller or
 * from the request header. When it is missing, a new GUID string is generated, except for replies
 * to invalid requests. A present but malformed id is kept and only logged as a warning.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages;

/// <summary>
/// Factory for creating NATS messages.
/// </summary>
internal class MessageFactory : IMessageFactory
{
    private readonly ILogger<MessageFactory> logger;
    private readonly IMessageHeaderFactory messageHeaderFactory;
    private readonly IMessageTypeAttributeService messageTypeAttributeService;

    public MessageFactory(ILogger<MessageFactory> logger, IMessageHeaderFactory messageHeaderFactory, IMessageTypeAttributeService messageTypeAttributeService)
    {
        this.logger = logger;
        this.messageHeaderFactory = messageHeaderFactory;
        this.messageTypeAttributeService = messageTypeAttributeService;
    }

    /// <inheritdoc />
    public NatsMsg<byte[]> CreateMessage(ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress, INatsConnection connection,
        byte[] data, SemVer messageVersion, MessageId messageId, SemVer headerVersion, string? correlationId = null)
    {
        // Null becomes a fresh GUID, and a malformed value passes through unchanged. So this
        // header always gets some correlation id.
        correlationId = GetExistingOrCreateCorrelationId(correlationId);

        var headers = messageHeaderFactory.CreateHeader(applicationInstanceId.InternalValue,
            messageVersion.VersionText, messageId.InternalValue, headerVersion.VersionText, correlationId);

        // This is the only message here that carries the connection; the reply messages below
        // leave Connection unset.
        var natsMsg = new NatsMsg<byte[]>
        {
            Subject = channelAddress.InternalValue,
            Connection = connection,
            Data = data,
            Headers = headers,
        };

        return natsMsg;
    }

    private string GetExistingOrCreateCorrelationId(string? correlationId)
    {
        // A null id is the only case that gets replaced. Any non-null value, even a malformed one,
        // is returned as given.
        if (correlationId is null)
        {
            // message without correlation id means a new message is created or
            // someone is not implementing the correlation id correctly and
            // we need to continue creating new correlation ids
            correlationId = Guid.NewGuid().ToString(MessageHeaderFactory.CorrelationIdGuidFormat);
        }
        else if (!Guid.TryParseExact(correlationId, MessageHeaderFactory.CorrelationIdGuidFormat, out _))
        {
            // Only a warning is logged; the malformed value is still returned and ends up in the
            // outgoing header.
            logger.LogWarning(
                EventIds.MessageHeaderCorrelationIdValidation,
                "Header value '{Value}' for header '{HeaderKey}' was not in the correct format.",
                correlationId,
                MessageHeaderFactory.CorrelationIdHeaderKey
            );
        }

        return correlationId;
    }

    /// <inheritdoc />
    public NatsMsg<byte[]> CreateReplyMessageFromRequestMessage(ApplicationInstanceId applicationInstanceId, NatsMsg<byte[]> requestMessage,
        byte[] data, Type replyMessageType)
    {
        // This throws ArgumentNullException before any header work if the request has no ReplyTo
        // subject.
        var replyAddress = CreateReplyAddress(requestMessage);

        var replyHeaderVersion = messageTypeAttributeService.GetHeaderVersion(replyMessageType);
        var replyMessageVersion = messageTypeAttributeService.GetMessageVersion(replyMessageType);

        // This is null when the request lacks a correlation id header. The next step then creates
        // a new GUID, so the reply has an id that no longer matches the request.
        var requestCorrelationIdOrDefault = GetRequestCorrelationIdOrDefault(requestMessage);

        requestCorrelationIdOrDefault = GetExistingOrCreateCorrelationId(requestCorrelationIdOrDefault);

        NatsHeaders replyMessageHeaders;
        // V1 replies use a reduced header of instance id, correlation id and message version.
        // Other versions also pass the header version and the reply type's message id. The two
        // defaults fill the positions where the invalid-request reply passes the status code and
        // status message.
        if (replyHeaderVersion == HeaderVersions.V1)
        {
            replyMessageHeaders = messageHeaderFactory.CreateReplyHeaderForV1(applicationInstanceId.InternalValue,
                requestCorrelationIdOrDefault, replyMessageVersion.VersionText);
        }
        else
        {
            var messageId = messageTypeAttributeService.GetMessageId(replyMessageType);

            replyMessageHeaders = messageHeaderFactory.CreateReplyHeader(applicationInstanceId.InternalValue,
                replyHeaderVersion.VersionText, requestCorrelationIdOrDefault, default, default,
                messageId.InternalValue, replyMessageVersion.VersionText);
        }

        return new NatsMsg<byte[]>
        {
            Subject = replyAddress.InternalValue,
            Data = data,
            Headers = replyMessageHeaders,
        };
    }

    /// <inheritdoc />
    public NatsMsg<byte[]> CreateReplyMessageFromInvalidRequestMessage(ApplicationInstanceId applicationInstanceId,
        NatsMsg<byte[]> requestMessage, SemVer headerVersion, HeaderReplyStatusCode statusCode, string statusMessage)
    {
        var replyAddress = CreateReplyAddress(requestMessage);

        // This id is not passed through GetExistingOrCreateCorrelationId. A request without a
        // correlation id header therefore produces a null id for the header factory.
        var replyCorrelationIdOrDefault = GetRequestCorrelationIdOrDefault(requestMessage);

        // The status enum is cast to int for the header. The empty Data below means the reply
        // carries only headers.
        var headers = messageHeaderFactory.CreateReplyHeader(applicationInstanceId.InternalValue,
            headerVersion.VersionText, replyCorrelationIdOrDefault, (int)statusCode, statusMessage);

        // We don't have a message type to know which type and message version is correct
        return new NatsMsg<byte[]>
        {
            Subject = replyAddress.InternalValue,
            Data = [],
            Headers = headers,
        };
    }

    private static ChannelAddress CreateReplyAddress(NatsMsg<byte[]> requestMessage)
    {
        if (requestMessage.ReplyTo is null)
        {
            // The parameter name given is the request's property name "ReplyTo", not a method
            // parameter.
            throw new ArgumentNullException("ReplyTo");
        }

        var replyAddress = new ChannelAddress(requestMessage.ReplyTo);

        return replyAddress;
    }

    private string? GetRequestCorrelationIdOrDefault(NatsMsg<byte[]> requestMessage)
    {
        string? requestCorrelationIdOrDefault = default;
        // When the header is present, its value is returned as read, without format checking here.
        if (messageHeaderFactory.TryGetValue(requestMessage, MessageHeaderFactory.CorrelationIdHeaderKey, out var stringValue))
        {
            requestCorrelationIdOrDefault = stringValue;
        }
        else
        {
            // To avoid logging a Nats client id that might not be valid we need to read the value into a separate variable
            messageHeaderFactory.TryGetValue(requestMessage, MessageHeaderFactory.ApplicationInstanceIdHeaderKey,
                out var natsClientIdText);

            // The ApplicationInstanceId header is read into its own variable only so the log can
            // identify the sender; its lookup result is not checked.
            logger.LogWarning(
                EventIds.MissingHeaderValue,
                "Missing correlation id header value for request received on subject {Subject} from Nats client with id '{Id}'.",
                requestMessage.Subject,
                natsClientIdText
            );
        }

        // This is null when the correlation id header is absent.
        return requestCorrelationIdOrDefault;
    }
}
