/*
 * Checks incoming NATS messages and replies against the versions and ids that a message type
 * declares through IMessageTypeAttributeService. Hard failures throw
 * InvalidMessageHeadersException, and soft mismatches are only logged as warnings. Both public
 * entry points skip validation when the type's message version has major 0, then resolve the
 * header version, which decides the rule set: V1 requires only the message version and correlation
 * id, while any other header version also requires the message id and application instance id. For
 * replies, a non-success status code relaxes the message id and version checks, and the reply's
 * correlation id is compared with the request's. Header values are read only through
 * IMessageHeaderFactory.TryGetValue, so blank values count as missing.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;
using System;
using System.Globalization;
using System.Linq;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages
{
    internal class NatsMessageValidator : INatsMessageValidator
    {
        private readonly ILogger<NatsMessageValidator> logger;
        private readonly IMessageTypeAttributeService messageTypeAttributeService;
        private readonly IMessageHeaderFactory messageHeaderFactory;

        public NatsMessageValidator(ILogger<NatsMessageValidator> logger, IMessageTypeAttributeService messageTypeAttributeService, IMessageHeaderFactory messageHeaderFactory)
        {
            this.logger = logger;
            this.messageTypeAttributeService = messageTypeAttributeService;
            this.messageHeaderFactory = messageHeaderFactory;
        }

        public void ValidateMessageHeaders(NatsMsg<byte[]> message, Type messageType)
        {
            var messageVersion = messageTypeAttributeService.GetMessageVersion(messageType);

            // A major version of 0 opts the type out of validation entirely. For example, a type
            // declared as 0.3.1 returns here even if the message has no headers at all.
            if (messageVersion.Major == 0)
            {
                //message headers validation disabled
                return;
            }

            // The header version has to be resolved first because its result picks which headers
            // are required, and it throws on its own if that header is unusable.
            if (GetValidatedHeaderVersion(message, messageType) == HeaderVersions.V1)
            {
                ValidateMessageVersion(message, messageVersion);
                ValidateCorrelationId(message);
            }
            else
            {
                ValidateMessageId(message, messageType);
                ValidateMessageVersion(message, messageVersion);

                ValidateCorrelationId(message);

                ValidateApplicationId(message);
            }
        }

        /// <summary>
        /// A missing correlation id throws, while a badly formatted one only logs a warning.
        /// </summary>
        private void ValidateCorrelationId(NatsMsg<byte[]> message)
        {
            var messageCorrelationId = GetCorrelationIdOrNull(message);
            ValidateCorrelationIdIsOk(messageCorrelationId);
        }

        /// <summary>
        /// The request message is used only for its correlation id.
        /// </summary>
        public void ValidateReplyMessageHeaders(NatsMsg<byte[]> requestMessage, NatsMsg<byte[]> replyMessage,
            Type replyMessageType)
        {
            var messageVersion = messageTypeAttributeService.GetMessageVersion(replyMessageType);

            if (messageVersion.Major == 0)
            {
                //message headers validation disabled
                return;
            }

            var receivedHeaderVersion = GetValidatedHeaderVersion(replyMessage, replyMessageType);

            if (receivedHeaderVersion == HeaderVersions.V1)
            {
                ValidateMessageVersion(replyMessage, messageVersion);
                ValidateReplyCorrelationId(requestMessage, replyMessage);
            }
            else
            {
                // The status code is checked before anything else in non-V1 replies, so a missing
                // or out-of-range status throws even for error replies.
                var statusCode = GetValidatedStatusCode(replyMessage);

                //if no error, check all headers
                if (statusCode == HeaderReplyStatusCode.Success)
                {
                    ValidateMessageId(replyMessage, replyMessageType);
                    ValidateMessageVersion(replyMessage, messageVersion);
                }

                ValidateReplyCorrelationId(requestMessage, replyMessage);

                ValidateApplicationId(replyMessage);
            }
        }

        private void ValidateApplicationId(NatsMsg<byte[]> message)
        {
            // The check fails when the header is absent or blank; the exception text shows the
            // value in quotes, and it is empty when nothing was found.
            if (!messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.ApplicationInstanceIdHeaderKey,
                    out var messageApplicationInstanceId) || string.IsNullOrWhiteSpace(messageApplicationInstanceId))
            {
                throw new InvalidMessageHeadersException(
                    $"Missing {MessageHeaderFactory.ApplicationInstanceIdHeaderKey} header or invalid value: '{messageApplicationInstanceId}'.");
            }
        }

        /// <summary>
        /// The reply must carry a correlation id, but the request's may be absent, in which case
        /// the equality check passes.
        /// </summary>
        private void ValidateReplyCorrelationId(NatsMsg<byte[]> requestMessage, NatsMsg<byte[]> replyMessage)
        {
            var replyCorrelationId = GetCorrelationIdOrNull(replyMessage);
            ValidateCorrelationIdIsOk(replyCorrelationId);

            var requestCorrelationId = GetCorrelationIdOrNull(requestMessage);
            ValidateCorrelationIdsAreEqual(requestCorrelationId, replyCorrelationId);
        }

        private HeaderReplyStatusCode GetValidatedStatusCode(NatsMsg<byte[]> replyMessage)
        {
            // The three conditions short-circuit in order. Casting an int to the enum never fails,
            // so IsInValidRange is what rejects unknown numbers; for example, "abc" fails at
            // parsing and is reported in the exception text.
            if (messageHeaderFactory.TryGetValue(replyMessage, MessageHeaderFactory.StatusCodeHeaderKey,
                    out var statusCodeString)
                && int.TryParse(statusCodeString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusCodeInt)
                    && HeaderReplyStatusCodeExtensions.IsInValidRange((HeaderReplyStatusCode)statusCodeInt))
            {
                return (HeaderReplyStatusCode) statusCodeInt;
            }

            throw new InvalidMessageHeadersException(
                $"Missing {MessageHeaderFactory.StatusCodeHeaderKey} header or invalid values in reply headers: '{statusCodeString}'.");
        }

        /// <summary>
        /// The declared id's ToString() text must equal the header text exactly, using C#'s
        /// ordinal, case-sensitive string comparison.
        /// </summary>
        private void ValidateMessageId(NatsMsg<byte[]> message, Type messageType)
        {
            var messageId = messageTypeAttributeService.GetMessageId(messageType);

            if (!messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.MessageIdHeaderKey, out var messageIdString))
            {
                throw new InvalidMessageHeadersException(
                    $"Missing message id header '{MessageHeaderFactory.MessageIdHeaderKey}' for message. Expected id '{messageId}'.");
            }

            if (messageId.ToString() != messageIdString)
            {
                throw new InvalidMessageHeadersException(
                    $"Unexpected message id '{messageIdString}' found in header. Expected id '{messageId}'.");
            }
        }

        private SemVer GetValidatedHeaderVersion(NatsMsg<byte[]> message, Type messageType)
        {
            var hasHeaderVersionHeader = messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.HeaderVersionHeaderKey,
                out var messageHeaderVersion);

            var expectedHeaderVersion = messageTypeAttributeService.GetHeaderVersion(messageType);

            // A missing header is tolerated only when the type expects V1, so that senders without
            // header versioning still work; any other expected version makes it an error.
            if (!hasHeaderVersionHeader)
            {
                if (expectedHeaderVersion == HeaderVersions.V1)
                {
                    // Backward-compatibility: The message was sent from a client that does not support header versioning yet.
                    return HeaderVersions.V1;
                }
                else
                {
                    throw new InvalidMessageHeadersException(
                        $"Missing header version header '{MessageHeaderFactory.HeaderVersionHeaderKey}' for message. Expected version '{expectedHeaderVersion}'.");
                }
            }

            if (!SemVer.TryParse(messageHeaderVersion, out var receivedHeaderVersion))
            {
                throw new InvalidMessageHeadersException(
                    $"Invalid header version format '{messageHeaderVersion}' in header. Expected version '{expectedHeaderVersion}'.");
            }

            // Unlike the message version, the header version must match in every part, so a minor
            // or patch difference throws here.
            if (receivedHeaderVersion != expectedHeaderVersion)
            {
                throw new InvalidMessageHeadersException(
                    $"Not expected header version '{messageHeaderVersion}'. Expected version '{expectedHeaderVersion}'.");
            }

            return receivedHeaderVersion;
        }

        private void ValidateMessageVersion(NatsMsg<byte[]> msg, SemVer expectedMessageVersion)
        {
            if (!messageHeaderFactory.TryGetValue(msg, MessageHeaderFactory.MessageVersionHeaderKey, out var messageVersionString))
            {
                throw new InvalidMessageHeadersException(
                    $"Missing message version header '{MessageHeaderFactory.MessageVersionHeaderKey}' for message. Expected version '{expectedMessageVersion}'.");
            }

            if (!SemVer.TryParse(messageVersionString, out var messageVersion))
            {
                throw new InvalidMessageHeadersException(
                    $"Invalid message version format '{messageVersionString}' in header. Expected version '{expectedMessageVersion}'.");
            }

            // Only a major mismatch is fatal. For example, with 2.1.0 expected, a received 2.3.0
            // only logs a warning, while 3.0.0 throws.
            if (expectedMessageVersion.Major != messageVersion.Major)
            {
                throw new InvalidMessageHeadersException(
                    $"Incompatible major version number for message version '{messageVersion}'. Expected version '{expectedMessageVersion}'.");
            }

            if (expectedMessageVersion != messageVersion)
            {
                // The client name comes from the connection options and falls back to "Unknown"
                // when the connection or its options are null.
                var clientId = msg.Connection?.Opts?.Name ?? "Unknown";
                logger.LogWarning(EventIds.UnexpectedMessageVersionInHeader, "Client with id '{ClientId}' Message version {Version} differs in minor and/or patch version number from expected version {ExpectedVersion} for subject '{Subject}'.", clientId, messageVersion, expectedMessageVersion, msg.Subject);
            }
        }

        private void ValidateCorrelationIdIsOk([CanBeNull] string correlationId)
        {
            if (correlationId == null)
            {
                throw new InvalidMessageHeadersException(
                    $"Missing {MessageHeaderFactory.CorrelationIdHeaderKey} header or value in message.");
            }

            // The "N" format expects 32 hex digits with no dashes, so a dashed id like
            // 3f50c13a-0958-... fails the parse, but that only produces a warning.
            if (!Guid.TryParseExact(correlationId, MessageHeaderFactory.CorrelationIdGuidFormat,
                    out var messageGuid))
            {
                logger.LogWarning(
                    EventIds.MessageHeaderCorrelationIdValidation,
                    "Correlation id value '{Value}' is not in the correct format.",
                    correlationId);
            }
        }

        private static void ValidateCorrelationIdsAreEqual([CanBeNull] string requestCorrelationId, [CanBeNull] string replyCorrelationId)
        {
            // This throws only when both ids are present and differ; if either one is null, the
            // check passes.
            if (requestCorrelationId != null && replyCorrelationId != null && requestCorrelationId != replyCorrelationId)
            {
                throw new InvalidMessageHeadersException(
                    $"The correlation id in the reply does not match the correlation id in the request. " +
                    $"Request: '{requestCorrelationId}', Reply: '{replyCorrelationId}'.");
            }
        }

        [CanBeNull]
        private string GetCorrelationIdOrNull(NatsMsg<byte[]> message)
        {
            // The boolean result can be ignored because TryGetValue leaves the value null whenever
            // it returns false.
            messageHeaderFactory.TryGetValue(message, MessageHeaderFactory.CorrelationIdHeaderKey, out var correlationId);
            return correlationId;
        }
    }
}
