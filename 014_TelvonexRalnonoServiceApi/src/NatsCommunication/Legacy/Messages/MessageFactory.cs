/*
 * Builds outgoing NATS messages and replies, with headers produced by the injected header factory.
 * Plain messages and normal replies pass the correlation id through
 * GetExistingOrCreateCorrelationId. A missing id is replaced by a new GUID, and a malformed one is
 * kept and only logged. Replies go to the request's Reply subject. They take their header version,
 * message version and, for non-V1 headers, their message id from the reply type's attributes
 * through the attribute service. Replies to invalid requests carry the given status code and
 * status message with an empty body.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages;

using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using NATS.Client;
using Telvonex.Ralnono.ServiceApi.Logging;

internal class MessageFactory : IMessageFactory
{
	public MessageFactory(
		ILogger<MessageFactory> logger,
		IMessageHeaderFactory messageHeaderFactory,
		IMessageTypeAttributeService messageTypeAttributeService)
	{
		this.logger = logger;
		this.messageHeaderFactory = messageHeaderFactory;
		this.messageTypeAttributeService = messageTypeAttributeService;
	}

	private readonly ILogger<MessageFactory> logger;

	private readonly IMessageHeaderFactory messageHeaderFactory;

	private readonly IMessageTypeAttributeService messageTypeAttributeService;

	public Msg CreateMessage(
		ApplicationInstanceId applicationInstanceId,
		ChannelAddress channelAddress,
		byte[] data,
		SemVer messageVersion,
		MessageId messageId,
		SemVer headerVersion,
		string? correlationId = null)
	{
		correlationId = GetExistingOrCreateCorrelationId(correlationId);
		MsgHeader header = messageHeaderFactory.CreateHeader(
			applicationInstanceId.InternalValue,
			messageVersion.VersionText,
			messageId.InternalValue,
			headerVersion.VersionText,
			correlationId);
		Msg message = new(
			channelAddress.InternalValue,
			header,
			data);
		return message;
	}

	/// <summary>
	/// A non-null input is returned unchanged, so a caller-chosen id is never replaced. An empty
	/// string is non-null and fails the exact GUID parse, so it is logged and kept rather than
	/// regenerated.
	/// </summary>
	private string GetExistingOrCreateCorrelationId(string? correlationId)
	{
		if (correlationId == null)
		{
			// The new GUID is formatted with the same format string that the exact parse below
			// checks, so generated ids always pass that check.
			Guid correlationIdAsGuid = Guid.NewGuid();
			correlationId = correlationIdAsGuid.ToString(MessageHeaderFactory.CorrelationIdGuidFormat);
		}
		else if (!Guid.TryParseExact(correlationId, MessageHeaderFactory.CorrelationIdGuidFormat, out _))
		{
			logger.LogWarning(
				EventIds.MessageHeaderCorrelationIdValidation,
				"Header value '{Value}' for header '{HeaderKey}' was not in the correct format.",
				correlationId,
				MessageHeaderFactory.CorrelationIdHeaderKey);
		}

		return correlationId;
	}

	public Msg CreateReplyMessageFromRequestMessage(
		ApplicationInstanceId applicationInstanceId,
		Msg requestMessage,
		byte[] data,
		Type replyMessageType)
	{
		ChannelAddress replyAddress = CreateReplyAddress(requestMessage);
		SemVer headerVersion = messageTypeAttributeService.GetHeaderVersion(replyMessageType);
		SemVer messageVersion = messageTypeAttributeService.GetMessageVersion(replyMessageType);
		// The request's correlation id is echoed back so the requester can match the reply. When
		// the request had none, a new GUID is used instead.
		string? requestCorrelationId = GetRequestCorrelationIdOrDefault(requestMessage);
		requestCorrelationId = GetExistingOrCreateCorrelationId(requestCorrelationId);
		MsgHeader replyHeader;

		// V1 reply headers are built without a message id or status fields. Every other header
		// version gets status code 0, no status message and the message id taken from the reply
		// type.
		if (headerVersion == HeaderVersions.V1)
		{
			replyHeader = messageHeaderFactory.CreateReplyHeaderForV1(
				applicationInstanceId.InternalValue,
				requestCorrelationId,
				messageVersion.VersionText);
		}
		else
		{
			MessageId messageId = messageTypeAttributeService.GetMessageId(replyMessageType);
			replyHeader = messageHeaderFactory.CreateReplyHeader(
				applicationInstanceId.InternalValue,
				headerVersion.VersionText,
				requestCorrelationId,
				0,
				null,
				messageId.InternalValue,
				messageVersion.VersionText);
		}

		Msg message = new(
			replyAddress.InternalValue,
			replyHeader,
			data);
		return message;
	}

	public Msg CreateReplyMessageFromInvalidRequestMessage(
		ApplicationInstanceId applicationInstanceId,
		Msg requestMessage,
		SemVer headerVersion,
		HeaderReplyStatusCode statusCode,
		string statusMessage)
	{
		ChannelAddress replyAddress = CreateReplyAddress(requestMessage);
		// Unlike the normal reply path, this id does not go through
		// GetExistingOrCreateCorrelationId, so it is passed on as null when the request lacked the
		// header.
		string? requestCorrelationId = GetRequestCorrelationIdOrDefault(requestMessage);
		MsgHeader replyHeader = messageHeaderFactory.CreateReplyHeader(
			applicationInstanceId.InternalValue,
			headerVersion.VersionText,
			requestCorrelationId,
			(int)statusCode,
			statusMessage,
			null,
			null);

		// Error replies carry no payload; the outcome is conveyed only by the status code and
		// message in the headers.
		Msg message = new(
			replyAddress.InternalValue,
			replyHeader, Array.Empty<byte>());
		return message;
	}

	private static ChannelAddress CreateReplyAddress(Msg requestMessage)
	{
		return new ChannelAddress(requestMessage.Reply);
	}

	private string? GetRequestCorrelationIdOrDefault(Msg requestMessage)
	{
		string? requestCorrelationId = null;
		if (messageHeaderFactory.TryGetValue(requestMessage, MessageHeaderFactory.CorrelationIdHeaderKey, out string? value))
		{
			requestCorrelationId = value;
		}
		else
		{
			// The application instance id is read only for the warning text and may itself be null
			// if that header is also absent.
			messageHeaderFactory.TryGetValue(requestMessage, MessageHeaderFactory.ApplicationInstanceIdHeaderKey, out string? applicationInstanceId);

			logger.LogWarning(
				EventIds.MissingHeaderValue,
				"Missing correlation id header value for request received on subject {Subject} from Nats client with id '{Id}'.",
				requestMessage.Subject,
				applicationInstanceId);
		}

		return requestCorrelationId;
	}
}
