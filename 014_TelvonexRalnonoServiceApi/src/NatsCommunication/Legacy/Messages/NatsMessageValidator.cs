/*
 * Checks the headers of received NATS messages and replies against what the message type's
 * attributes declare. Hard mismatches throw InvalidMessageHeadersException, and soft ones are only
 * logged. The header version is resolved first and decides which checks run. V1 headers are
 * checked only for message version and correlation id; later versions are also checked for message
 * id and application instance id. A reply's correlation id is also compared with the request's.
 * Error replies, marked by a non-None status code, skip the message id and version checks. Types
 * declaring a major message version of 0 skip validation entirely.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages;

using System;
using System.Globalization;
using System.Linq;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using NATS.Client;
using JetBrains.Annotations;
using Telvonex.Ralnono.ServiceApi.Logging;

internal class NatsMessageValidator : INatsMessageValidator
{
	public NatsMessageValidator(
		ILogger<NatsMessageValidator> logger,
		IMessageTypeAttributeService messageTypeAttributeService,
		IMessageHeaderFactory messageHeaderFactory)
	{
		this.logger = logger;
		this.messageTypeAttributeService = messageTypeAttributeService;
		this.messageHeaderFactory = messageHeaderFactory;
	}

	private readonly ILogger<NatsMessageValidator> logger;

	private readonly IMessageTypeAttributeService messageTypeAttributeService;

	private readonly IMessageHeaderFactory messageHeaderFactory;

	public void ValidateMessageHeaders(Msg message, Type messageType)
	{
		SemVer expectedMessageVersion = messageTypeAttributeService.GetMessageVersion(messageType);
		// A major version of 0 turns validation off for the type, e.g. an expected version of
		// 0.3.0 returns here before any header is read.
		if (expectedMessageVersion.Major == 0)
		{
			return;
		}

		// This throws before any other check when the header version is missing, unparsable or
		// different from the type's. So the branch below only ever sees the expected version.
		SemVer headerVersion = GetValidatedHeaderVersion(message, messageType);

		if (headerVersion == HeaderVersions.V1)
		{
			ValidateMessageVersion(message, expectedMessageVersion);
			ValidateCorrelationId(message);
		}
		else
		{
			ValidateMessageId(message, messageType);
			ValidateMessageVersion(message, expectedMessageVersion);
			ValidateCorrelationId(message);
			ValidateApplicationId(message);
		}
	}

	private void ValidateCorrelationId(Msg message)
	{
		string? correlationId = GetCorrelationIdOrNull(message);
		ValidateCorrelationIdIsOk(correlationId);
	}

	public void ValidateReplyMessageHeaders(Msg requestMessage, Msg replyMessage, Type replyMessageType)
	{
		SemVer expectedMessageVersion = messageTypeAttributeService.GetMessageVersion(replyMessageType);
		if (expectedMessageVersion.Major == 0)
		{
			return;
		}

		SemVer headerVersion = GetValidatedHeaderVersion(replyMessage, replyMessageType);

		if (headerVersion == HeaderVersions.V1)
		{
			ValidateMessageVersion(replyMessage, expectedMessageVersion);
			ValidateReplyCorrelationId(requestMessage, replyMessage);
		}
		else
		{
			// Replies built for invalid requests carry no message id or version, so those checks
			// run only when the status code is None. Correlation id and application id are checked
			// for every non-V1 reply.
			HeaderReplyStatusCode statusCode = GetValidatedStatusCode(replyMessage);
			if (statusCode == HeaderReplyStatusCode.None)
			{
				ValidateMessageId(replyMessage, replyMessageType);
				ValidateMessageVersion(replyMessage, expectedMessageVersion);
			}

			ValidateReplyCorrelationId(requestMessage, replyMessage);
			ValidateApplicationId(replyMessage);
		}
	}

	private void ValidateApplicationId(Msg message)
	{
		// Both an absent header and an empty or whitespace-only value count as missing. The value
		// is quoted in the exception so the two cases can be told apart.
		bool idOk = messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.ApplicationInstanceIdHeaderKey, out string? applicationInstanceId)
		        && !string.IsNullOrWhiteSpace(applicationInstanceId);
		if (idOk == false)
		{
			throw new InvalidMessageHeadersException($"Missing {MessageHeaderFactory.ApplicationInstanceIdHeaderKey} header or invalid value: '{applicationInstanceId}'.");
		}
	}

	private void ValidateReplyCorrelationId(Msg requestMessage, Msg replyMessage)
	{
		string? requestCorrelationId = GetCorrelationIdOrNull(requestMessage);
		string? replyCorrelationId = GetCorrelationIdOrNull(replyMessage);
		// The reply's own id is checked first, so a missing reply id throws here. The equality
		// check after it compares only when both ids are present, so a request without a
		// correlation id accepts any reply id.
		ValidateCorrelationIdIsOk(replyCorrelationId);
		ValidateCorrelationIdsAreEqual(requestCorrelationId, replyCorrelationId);
	}

	private HeaderReplyStatusCode GetValidatedStatusCode(Msg replyMessage)
	{
		// The status text must be present, parse as an invariant-culture integer and fall in the
		// range IsInValidRange accepts. For example, '42x' fails the parse and throws with the raw
		// text in the message.
		if (messageHeaderFactory.TryGetValue(replyMessage, MessageHeaderFactory.StatusCodeHeaderKey, out string? statusCodeText)
		    && int.TryParse(statusCodeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int intValue)
		    && ((HeaderReplyStatusCode)intValue).IsInValidRange())
		{
			return (HeaderReplyStatusCode)intValue;
		}

		throw new InvalidMessageHeadersException($"Missing {MessageHeaderFactory.StatusCodeHeaderKey} header or invalid values in reply headers: '{statusCodeText}'.");
	}

	private void ValidateMessageId(Msg message, Type messageType)
	{
		MessageId expectedMessageId = messageTypeAttributeService.GetMessageId(messageType);
		if (!messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.MessageIdHeaderKey, out string? messageIdHeaderValue))
		{
			throw new InvalidMessageHeadersException(
				$"Missing message id header '{MessageHeaderFactory.MessageIdHeaderKey}' for message. Expected id '{expectedMessageId}'.");
		}

		// An exact, case-sensitive string comparison against the expected id's string form.
		if (expectedMessageId.ToString() != messageIdHeaderValue)
		{
			throw new InvalidMessageHeadersException(
				$"Unexpected message id '{messageIdHeaderValue}' found in header. Expected id '{expectedMessageId}'.");
		}
	}

	private SemVer GetValidatedHeaderVersion(Msg message, Type messageType)
	{
		bool versionPresent = messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.HeaderVersionHeaderKey, out string? headerVersionText);
		SemVer expectedHeaderVersion = messageTypeAttributeService.GetHeaderVersion(messageType);
		// An absent version header is accepted only for types expecting V1, so headerless messages
		// are read as V1. For any other expected version, its absence is an error.
		if (!versionPresent)
		{
			if (expectedHeaderVersion == HeaderVersions.V1)
			{
				return HeaderVersions.V1;
			}

			throw new InvalidMessageHeadersException(
				$"Missing header version header '{MessageHeaderFactory.HeaderVersionHeaderKey}' for message. Expected version '{expectedHeaderVersion}'.");
		}

		if (!SemVer.TryParse(headerVersionText, out SemVer parsedVersion))
		{
			throw new InvalidMessageHeadersException(
				$"Invalid header version format '{headerVersionText}' in header. Expected version '{expectedHeaderVersion}'.");
		}

		// The header version must match exactly, unlike the message version, where only the major
		// number has to agree.
		if (parsedVersion != expectedHeaderVersion)
		{
			throw new InvalidMessageHeadersException($"Not expected header version '{headerVersionText}'. Expected version '{expectedHeaderVersion}'.");
		}

		return parsedVersion;
	}

	private void ValidateMessageVersion(Msg msg, SemVer expectedMessageVersion)
	{
		bool versionPresent = messageHeaderFactory.TryGetValue(msg, MessageHeaderFactory.MessageVersionHeaderKey, out string? versionText);
		if (!versionPresent)
		{
			throw new InvalidMessageHeadersException(
				$"Missing message version header '{MessageHeaderFactory.MessageVersionHeaderKey}' for message. Expected version '{expectedMessageVersion}'.");
		}

		if (!SemVer.TryParse(versionText, out SemVer version))
		{
			throw new InvalidMessageHeadersException(
				$"Invalid message version format '{versionText}' in header. Expected version '{expectedMessageVersion}'.");
		}

		// A major mismatch is fatal; minor or patch drift only warns. With 2.1.0 expected, 2.3.1
		// logs a warning and 3.0.0 throws.
		if (expectedMessageVersion.Major != version.Major)
		{
			throw new InvalidMessageHeadersException(
				$"Incompatible major version number for message version '{version}'. Expected version '{expectedMessageVersion}'.");
		}

		if (expectedMessageVersion != version)
		{
			// Each link may be null, e.g. for a message not delivered through a subscription, in
			// which case the client is logged as Unknown.
			string id = msg.ArrivalSubscription?.Connection?.Opts?.Name ?? "Unknown";
			logger.LogWarning(
				EventIds.UnexpectedMessageVersionInHeader,
				"Client with id '{ClientId}' Message version {Version} differs in minor and/or patch version number from expected version {ExpectedVersion} for subject '{Subject}'.", id, version, expectedMessageVersion, msg.Subject);
		}
	}

	private void ValidateCorrelationIdIsOk([CanBeNull] string? correlationId)
	{
		// A null id means the header is absent, which is an error. A present value not in the GUID
		// format is tolerated and only logged.
		if (correlationId == null)
		{
			throw new InvalidMessageHeadersException("Missing " + MessageHeaderFactory.CorrelationIdHeaderKey + " header or value in message.");
		}

		if (!Guid.TryParseExact(correlationId, MessageHeaderFactory.CorrelationIdGuidFormat, out _))
		{
			logger.LogWarning(
				EventIds.MessageHeaderCorrelationIdValidation,
				"Correlation id value '{Value}' is not in the correct format.",
				correlationId);
		}
	}

	private static void ValidateCorrelationIdsAreEqual([CanBeNull] string? requestCorrelationId, [CanBeNull] string? replyCorrelationId)
	{
		// Ids are compared only when both are non-null. Callers reject a null reply id before this
		// runs.
		if ((requestCorrelationId != null)
		    && (replyCorrelationId != null)
		    && requestCorrelationId != replyCorrelationId)
		{
			throw new InvalidMessageHeadersException(
				"The correlation id in the reply does not match the correlation id in the request. " +
				$"Request: '{requestCorrelationId}', Reply: '{replyCorrelationId}'.");
		}
	}

	[CanBeNull]
	private string? GetCorrelationIdOrNull(Msg message)
	{
		// The success flag is ignored; whatever TryGetValue leaves in its out value is returned.
		messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.CorrelationIdHeaderKey, out string? value);
		return value;
	}
}
