/*
 * Registers and removes message handlers in a per-address MessageHandlerRegistry, and routes each
 * NATS message received on that address to a matching handler. For an incoming message,
 * HandleMessageAsync reads the header version. If the header is absent or V1, the message goes to
 * the registry's single handler. If it is V2 or higher, up to the factory's maximum major, the
 * handler is looked up by message id, message version and whether the message has a ReplyTo. The
 * headers are then validated against the handler's type and the handler is invoked. A request
 * handler's result bytes are published as a reply on the connection the request arrived on.
 * Failures become a HandleMessageException carrying an InvalidPayloadStatus, which is sent back as
 * an error reply for request messages; cancellation propagates without any reply.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

/// <summary>
/// Holds no state beyond the injected services. The registry and address are passed on every call,
/// so one instance can serve many channel addresses.
/// </summary>
internal class MessageHandlerService(
    ILogger<MessageHandlerService> logger,
    IMessageTypeAttributeService messageTypeAttributeService,
    IMessageFactory messageFactory,
    IMessageHeaderFactory messageHeaderFactory,
    INatsMessageValidator natsMessageValidator,
    IArrivingSubscriptionConnectionProvider arrivingSubscriptionConnectionProvider)
    : IMessageHandlerService
{
    /// <summary>
    /// The "message" category text only appears in log entries and exception messages; it does not
    /// affect how the handler is stored.
    /// </summary>
    public void AddPublishMessageHandler(ChannelAddress channelAddress, MessageHandlerRegistry messageHandlerRegistry,
        IPublishMessageHandler messageHandler)
    {
        AddHandler(channelAddress, messageHandlerRegistry, messageHandler, "message");
    }

    /// <summary>
    /// Same path as publish registration; "request-reply" only labels logs and exceptions.
    /// </summary>
    public void AddRequestMessageHandler(ChannelAddress channelAddress, MessageHandlerRegistry messageHandlerRegistry,
        IRequestMessageHandler messageHandler)
    {
        AddHandler(channelAddress, messageHandlerRegistry, messageHandler, "request-reply");
    }

    /// <summary>
    /// Message id and version come from the attributes on messageType, so the caller passes the
    /// type rather than the handler instance. A missing entry throws SubscriptionException instead
    /// of returning a result.
    /// </summary>
    public RemoveHandlerResult RemoveHandler(ChannelAddress channelAddress,
        MessageHandlerRegistry messageHandlerRegistry, Type messageType, bool isRequestReply)
    {
        var messageId = messageTypeAttributeService.GetMessageId(messageType);
        var messageVersion = messageTypeAttributeService.GetMessageVersion(messageType);
        var messageTypeInfo = messageTypeAttributeService.GetMessageTypeInfo(messageType);
        // The request-reply flag is passed to the registry together with id and version, so it
        // takes part in picking which entry is removed.
        if (!messageHandlerRegistry.TryRemoveHandler(messageId, messageVersion, isRequestReply))
        {
            logger.LogWarning("Failed removing handler for messages with {MessageTypeInfo} for address {Address}, no handler found.", messageTypeInfo, channelAddress);
            throw new SubscriptionException($"Failed removing handler for message with {messageTypeInfo} " +
                                   $"for address {channelAddress}, no handler found");
        }

        var hasRegisteredHandlers = messageHandlerRegistry.HasRegisteredHandlers();
        // The IsLastHandler placeholder becomes "last " only when the registry is empty after
        // removal, giving "Unregistered last handler ...".
        logger.LogDebug("Unregistered {IsLastHandler}handler for messages with {MessageTypeInfo} for address {Address}.", hasRegisteredHandlers ? "": "last ", messageTypeInfo, channelAddress);

        // LastRemoved tells the caller that the address now has no handlers left; otherwise
        // Removed.
        return !hasRegisteredHandlers ? RemoveHandlerResult.LastRemoved : RemoveHandlerResult.Removed;
    }

    /// <summary>
    /// Entry point for every received message. Cancellation is checked before any work, so a token
    /// that is already cancelled throws without logging or replying. Only
    /// OperationCanceledException leaves this method; every other failure is turned into an error
    /// reply, which is only sent for request messages.
    /// </summary>
    public async Task HandleMessageAsync(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage, MessageHandlerRegistry messageHandlerRegistry,
        CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        try
        {
            await HandleMessageInternalAsync(applicationInstanceId, channelAddress,
                receivedMessage, messageHandlerRegistry, ct);
        }
        catch (OperationCanceledException)
        {
            // Never try and send a reply if the operation was cancelled, let it go up the chain
            throw;
        }
        catch (HandleMessageException ex)
        {
            // Catch non successful handling and send a reply if possible
            await TryPublishReplyWithInvalidPayloadStatusAsync(applicationInstanceId,
                receivedMessage, ex.Status, ct);
        }
        catch (Exception ex)
        {
            // In case of an exception not caught by the above: catch, log, and send internal server error, but do not rethrow this exception
            logger.LogWarning(EventIds.InternalServerError, ex, "Handling of received message failed for address {Address} for Nats client with id '{Id}'. Sending internal server error reply.", channelAddress, applicationInstanceId);
            // Anything not converted to a HandleMessageException, such as a failure in trace
            // logging or header reading, is reported to a requester as InternalServerError.
            await TryPublishReplyWithInvalidPayloadStatusAsync(applicationInstanceId,
                receivedMessage, InvalidPayloadStatus.InternalServerError, ct);
        }
    }

    /// <summary>
    /// Shared by both registration methods. The single-handler rule is checked against the header
    /// version of the handler being added only: a V1 handler is rejected when the registry already
    /// holds any handler.
    /// </summary>
    private void AddHandler(ChannelAddress channelAddress, MessageHandlerRegistry messageHandlerRegistry,
            INatsSubscriptionMessageHandler<Task> messageHandler, string messageCategory)
    {
        var handledType = messageHandler.GetHandledType();
        var messageTypeInfo = messageTypeAttributeService.GetMessageTypeInfo(handledType);

        if (messageTypeAttributeService.GetHeaderVersion(handledType)== HeaderVersions.V1 && messageHandlerRegistry.HasRegisteredHandlers())
        {
            // Since messages with header version V1 have the same channel address, there can only be one
            logger.LogWarning("Failed adding handler for address {Address}. Multiple handlers not supported for messages with header version {HeaderVersionV1}. Ignored {MessageCategory} handler for message {MessageTypeInfo}.", channelAddress, HeaderVersions.V1.VersionText, messageCategory, messageTypeInfo);
            throw new ExistingHandlerException($"Failed adding handler for address {channelAddress}. Multiple handlers not supported for messages with header version {HeaderVersions.V1}. " +
                                      $"Ignored {messageCategory} handler for message {messageTypeInfo}.");
        }

        var messageId = messageTypeAttributeService.GetMessageId(handledType);
        var messageVersion = messageTypeAttributeService.GetMessageVersion(handledType);

        // A false result from the registry is reported as an existing handler for the same
        // message, and an ExistingHandlerException is thrown after the warning is logged.
        if (messageHandlerRegistry.TryAddHandler(messageId, messageVersion, messageHandler))
        {
            logger.LogDebug("Added handler for address {Address} with {MessageCategory} handler for message {MessageTypeInfo}.", channelAddress, messageCategory, messageTypeInfo);
            return;
        }

        logger.LogWarning("Failed adding handler for address {Address}. Existing {MessageCategory} handler for {MessageTypeInfo}, new handler ignored.", channelAddress, messageCategory, messageTypeInfo);
        throw new ExistingHandlerException($"Failed adding handler for address {channelAddress}. " +
                                  $"Existing {messageCategory} handler for {messageTypeInfo}, new handler ignored.");
    }

    /// <summary>
    /// The order matters. Header validation needs the handled type, so it can only run after the
    /// handler lookup. Invocation comes last, so invalid messages never reach user code.
    /// </summary>
    private async Task HandleMessageInternalAsync(ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage,
        MessageHandlerRegistry messageHandlerRegistry, CancellationToken ct)
    {
        TraceLogReceivedMessage(applicationInstanceId, channelAddress, receivedMessage);
        var handler = GetHandlerForMessage(applicationInstanceId, channelAddress, receivedMessage, messageHandlerRegistry);
        ValidateReceivedMessageHeaders(applicationInstanceId, channelAddress, receivedMessage, handler.GetHandledType());
        await InvokeRegisteredHandlerAsync(applicationInstanceId, channelAddress, receivedMessage, handler, ct);
    }

    private void TraceLogReceivedMessage(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage)
    {
        // The guard skips converting headers and payload bytes to text when trace logging is off.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Nats client with id '{ClientId}' received message on address {Address}. Headers: '{Headers}'. Data: '{Data}'.",
                applicationInstanceId, channelAddress,
                messageHeaderFactory.ConvertHeadersToText(receivedMessage.Headers),
                DefaultObjectByteConverter.ToText(receivedMessage.Data));
        }
    }

    private INatsSubscriptionMessageHandler<Task> GetHandlerForMessage(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage,
        MessageHandlerRegistry messageHandlerRegistry)
    {
        // A message without a header-version header is treated as V1, which is how unversioned
        // senders reach the single-handler path.
        var receivedMessageVersion = GetValidatedHeaderVersion(applicationInstanceId,
            channelAddress, receivedMessage);
        if (receivedMessageVersion == HeaderVersions.V1)
        {
            // Headers V1 or absence of headers, means this must be registered as single message type
            return GetHandlerForSingleMessageTypeChannel(applicationInstanceId, messageHandlerRegistry, channelAddress);
        }

        // Example: with a maximum supported major of 2, "2.0.0" or "2.3.1" takes the multi-type
        // path, while "3.0.0" falls through to UnsupportedHeaderVersion. So does any version that
        // is neither exactly V1 nor at or above V2.
        if (receivedMessageVersion >= HeaderVersions.V2 && receivedMessageVersion.Major <= messageHeaderFactory.GetMaxSupportedMajorHeaderVersion())
        {
            // Headers V2 (JSON header), support multiple message types on same channel
            return GetHandlerForMultiMessageTypeChannel(applicationInstanceId, channelAddress, receivedMessage,
                messageHandlerRegistry);
        }

        LogNotSupportedHeaderVersion(applicationInstanceId, channelAddress, receivedMessage);
        throw new HandleMessageException(InvalidPayloadStatus.UnsupportedHeaderVersion);
    }

    /// <summary>
    /// Returns V1 when the header is missing. Text that is present but does not parse as a SemVer
    /// throws InvalidHeaders, with the offending text appended to the status message.
    /// </summary>
    private SemVer GetValidatedHeaderVersion(ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage)
    {
        if (!messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.HeaderVersionHeaderKey,
                out var headerVersionText))
        {
            return HeaderVersions.V1;
        }

        if (SemVer.TryParse(headerVersionText, out var parsedVersion))
        {
            return parsedVersion;
        }

        LogInvalidHeaderVersion(applicationInstanceId, channelAddress, receivedMessage, headerVersionText);
        throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(InvalidPayloadStatus.InvalidHeaders,
            $"Invalid header version: {headerVersionText}."));
    }

    /// <summary>
    /// Only used for the warning. The id and version headers are read whatever their presence, and
    /// missing values are passed on as they are to build the type info text.
    /// </summary>
    private void LogInvalidHeaderVersion(ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage, string? headerVersionText)
    {
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageIdHeaderKey,
            out var messageIdText);
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageVersionHeaderKey,
            out var messageVersionText);
        logger.LogWarning(EventIds.InvalidHeaderValue, "Nats client with id '{ClientId}' received message {MessageTypeInfo} with invalid header version {HeaderVersion} on address {Address}.", 
            applicationInstanceId, messageTypeAttributeService.GetMessageTypeInfo(messageIdText, messageVersionText), headerVersionText, channelAddress);
    }

    /// <summary>
    /// A V1 channel carries no message id to key on, so the registry's single entry is used
    /// whatever the message contains.
    /// </summary>
    private INatsSubscriptionMessageHandler<Task> GetHandlerForSingleMessageTypeChannel(
        ApplicationInstanceId applicationInstanceId,
        MessageHandlerRegistry messageHandlerRegistry, ChannelAddress channelAddress)
    {
        if (!messageHandlerRegistry.TryGetSingleHandler(out var handler))
        {
            logger.LogWarning(EventIds.MissingSingleMessageChannelHandler,
                "Nats client with id '{Id}' has no registered handler for single message type channel with address {Address}.",
                applicationInstanceId, channelAddress);
            throw new HandleMessageException(InvalidPayloadStatus.UnsupportedRequest);
        }

        // Since the messageHandler registry handles "wrong" message headers for single message type channels, validate header version here
        if (messageTypeAttributeService.GetHeaderVersion(handler.GetHandledType()) != HeaderVersions.V1)
        {
            // Covers a V1 message arriving on an address whose only handler expects V2 or later
            // headers; it is rejected as InvalidHeaders instead of being invoked.
            throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(InvalidPayloadStatus.InvalidHeaders, "Missing or wrong header version for registered handler. Found handler does not support '1.0.0'."));
        }
        
        return handler;
    }

    /// <summary>
    /// The lookup key combines the message id, the message version and whether the message expects
    /// a reply. A publish and a request for the same message therefore resolve to different
    /// entries.
    /// </summary>
    private INatsSubscriptionMessageHandler<Task> GetHandlerForMultiMessageTypeChannel(
        ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage,
        MessageHandlerRegistry messageHandlerRegistry)
    {
        GetValidatedHeaderValues(applicationInstanceId, channelAddress, receivedMessage, out var messageId, out var receivedMessageVersion);
        var isRequestMessage = IsRequestMessage(receivedMessage);

        var handlerRegistered = messageHandlerRegistry.TryGetHandler(messageId, receivedMessageVersion, isRequestMessage, out var handlerForMessage);

        if (logger.IsEnabled(LogLevel.Trace))
        {
            // Using the message header text might not result in the correct message type, registered handler on host's endpoint might deserialize message header differently
            logger.LogTrace("Get handler finished with result {GetHandlerResult} for {MessageCategory} message {MessageTypeInfo} for Nats client with id '{Id}'.", handlerRegistered, GetMessageCategory(isRequestMessage), messageTypeAttributeService.GetMessageTypeInfo(messageId, receivedMessageVersion), applicationInstanceId);
        }

        // Handler message missing from registry. Might be that handler was removed while message on client in progress, or sent on address without subscription
        if (!handlerRegistered)
        {
            // A missing entry becomes UnsupportedRequest. Only a requester receives it as an error
            // reply; a published message is silently dropped after the exception is caught
            // upstream.
            throw new HandleMessageException(InvalidPayloadStatus.UnsupportedRequest);
        }
        return handlerForMessage;
    }

    /// <summary>
    /// Both the message-id and message-version headers must be present, and the version must parse
    /// as a SemVer. If any of the three checks fails, InvalidHeaders is thrown with whatever raw
    /// text was found.
    /// </summary>
    private void GetValidatedHeaderValues(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage, out MessageId messageId,
        out SemVer receivedMessageVersion)
    {
        var messageIdFound =
            messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageIdHeaderKey,
                out var messageIdText);
        var messageVersionFound =
            messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageVersionHeaderKey,
                out var messageVersionText);
        if (messageIdFound && messageVersionFound &&
            SemVer.TryParse(messageVersionText, out receivedMessageVersion!))
        {
            // The null-forgiving operator relies on TryGetValue having returned true for the id
            // header in the condition above.
            messageId = new MessageId(messageIdText!);
            return;
        }

        logger.LogWarning(EventIds.InvalidHeaderValue, "Received message with invalid header values on address {Address} for Nats client with id '{Id}'.", channelAddress, applicationInstanceId);
        throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(
            InvalidPayloadStatus.InvalidHeaders,
            $"Invalid value for either message id and/or message version: {messageTypeAttributeService.GetMessageTypeInfo(messageIdText, messageVersionText)}."));
    }

    /// <summary>
    /// Used only for the trace message text.
    /// </summary>
    private static string GetMessageCategory(bool isRequestMessage) =>
        isRequestMessage ? "request" : "publish";

    /// <summary>
    /// A ReplyTo that is null, empty or only whitespace counts as a publish. This decides both the
    /// handler lookup and whether any error reply is attempted.
    /// </summary>
    private static bool IsRequestMessage(NatsMsg<byte[]> receivedMessage) =>
        !string.IsNullOrWhiteSpace(receivedMessage.ReplyTo);

    /// <summary>
    /// Reads the three headers only to describe the rejected message in the warning; the lookup
    /// results are ignored.
    /// </summary>
    private void LogNotSupportedHeaderVersion(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage)
    {
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.HeaderVersionHeaderKey,
            out var headerVersionText);
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageIdHeaderKey,
            out var messageIdText);
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageVersionHeaderKey,
            out var messageVersionText);
        logger.LogWarning(EventIds.ReceivedNotSupportedHeaderVersion, "Nats client with id '{ClientId}' received message {MessageTypeInfo} with not supported header version '{HeaderVersion}' on address {Address}.",
            applicationInstanceId, messageTypeAttributeService.GetMessageTypeInfo(messageIdText, messageVersionText), headerVersionText, channelAddress);
    }

    /// <summary>
    /// Only InvalidMessageHeadersException is translated, with the validator's message appended to
    /// the InvalidHeaders status. Any other exception from the validator reaches the general catch
    /// in HandleMessageAsync and becomes InternalServerError.
    /// </summary>
    private void ValidateReceivedMessageHeaders(
        ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress,
        NatsMsg<byte[]> receivedMessage, Type handledType)
    {
        try
        {
            natsMessageValidator.ValidateMessageHeaders(receivedMessage, handledType);
        }
        catch (InvalidMessageHeadersException ex)
        {
            logger.LogWarning(
                EventIds.InvalidHeaders, ex, "Received message with invalid headers on address {Address} for Nats client with id '{Id}'.", channelAddress, applicationInstanceId);
            throw new HandleMessageException(
                InvalidPayloadStatus.CreateStatusWithAppendedMessage(
                    InvalidPayloadStatus.InvalidHeaders, ex.Message), ex);
        }
    }

    /// <summary>
    /// Dispatches on the concrete handler class. Publish handlers produce no reply. Request
    /// handlers return bytes that are sent back as a reply of the handler's reply type.
    /// </summary>
    private async Task InvokeRegisteredHandlerAsync(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NatsMsg<byte[]> receivedMessage,
        INatsSubscriptionMessageHandler<Task> handler, CancellationToken ct)
    {
        try
        {
            switch (handler)
            {
                case PublishMessageHandler publishSubscriptionMessageHandler:
                    await publishSubscriptionMessageHandler.HandleReceivedBytesAsync(receivedMessage.Data, ct);
                    break;
                case RequestMessageHandler requestSubscriptionMessageHandler:
                    var resultBytes = await requestSubscriptionMessageHandler.HandleReceivedBytesAsync(receivedMessage.Data, ct);
                    // Reply publishing catches and logs all of its own exceptions, including
                    // cancellation. A failed reply therefore never reaches the handler-failure
                    // path below.
                    await TryPublishReplyMessageAsync(applicationInstanceId, requestSubscriptionMessageHandler.GetReplyType(),
                        receivedMessage, resultBytes, ct);
                    break;
                default:
                    logger.LogWarning("Unknown handler type {HandlerType}.", handler.GetType());
                    // This exception passes through the HandleMessageException catch below, so an
                    // unknown handler type does not trigger the handler's error callback.
                    throw new HandleMessageException(InvalidPayloadStatus.InternalServerError);
            }
        }
        catch (OperationCanceledException)
        {
            // If the operation was cancelled, do not try and send a reply, as this might not be valid anymore (connection or parent token may be cancelled)
            if (logger.IsEnabled(LogLevel.Trace))
            {
                logger.LogTrace("Nats client with id '{Id}' message handler for {MessageTypeInfo} on address '{Address}' was cancelled.", applicationInstanceId, messageTypeAttributeService.GetMessageTypeInfo(handler.GetHandledType()), channelAddress);
            }

            // Rethrown so HandleMessageAsync lets cancellation propagate without sending an error
            // reply.
            throw;
        }
        catch (HandleMessageException)
        {
            // HandleMessageException thrown to caller to send a reply. using this catch-block just to not fall into the general exception catch-block.
            throw;
        }
        catch (Exception ex)
        {
            // An exception from user handler code is logged, passed to the handler's own error
            // callback, and then wrapped as HandlerProcessingError for the error reply.
            logger.LogWarning(EventIds.HandlerProcessingError, ex, "Message handler for {MessageTypeInfo} failed on address '{Address}' for Nats client with id '{Id}'.", messageTypeAttributeService.GetMessageTypeInfo(handler.GetHandledType()), channelAddress, applicationInstanceId);
            // The callback is guarded, so a throwing callback cannot replace the
            // HandlerProcessingError being thrown next.
            TryInvokeHandlerErrorAction(applicationInstanceId, channelAddress, handler.HandleError, ex);
            throw new HandleMessageException(InvalidPayloadStatus.HandlerProcessingError, ex);
        }
    }

    /// <summary>
    /// The reply message is built from the request, which supplies reply subject and headers, from
    /// the handler's result bytes, and from the reply type. Failures are only logged, so the
    /// requester may receive no reply at all.
    /// </summary>
    private async Task TryPublishReplyMessageAsync(ApplicationInstanceId applicationInstanceId,
        Type replyType, NatsMsg<byte[]> requestMessage, byte[] replyBytes, CancellationToken ct)
    {
        try
        {
            var replyMsg = messageFactory.CreateReplyMessageFromRequestMessage(applicationInstanceId, requestMessage, replyBytes, replyType);
            await PublishReplyMessageThroughArrivalConnectionAsync(applicationInstanceId, requestMessage, replyMsg,
                messageTypeAttributeService.GetMessageTypeInfo(replyType), ct);
        }
        catch (Exception ex)
        {
            logger.LogWarning(EventIds.SendingReplyWithValidPayloadStatusFailed, ex, "Publishing reply message {MessageTypeInfo} with valid payload failed for subject '{Subject}' for Nats client with id {Id}.", messageTypeAttributeService.GetMessageTypeInfo(replyType), requestMessage.Subject, applicationInstanceId);
        }
    }
    
    /// <summary>
    /// Trace logging of the reply runs only after PublishAsync completes, so a failed publish is
    /// never logged as published.
    /// </summary>
    private async Task PublishReplyMessageThroughArrivalConnectionAsync(ApplicationInstanceId applicationInstanceId,
        NatsMsg<byte[]> requestMessage, NatsMsg<byte[]> replyMsg, string replyMessageTypeInfo, CancellationToken ct)
    {
        // As of NATS.Client.Core v2.5.9, the reply message should be published on the same connection as the request message is received on - in the arriving connection
        await arrivingSubscriptionConnectionProvider.GetConnection(requestMessage).PublishAsync(replyMsg, cancellationToken: ct);

        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Nats client with id '{Id}' published a reply message {MessageTypeInfo} on subject '{Subject}'. Headers: '{Headers}'. Data: '{Data}'.",
                applicationInstanceId, replyMessageTypeInfo, replyMsg.Subject,
                messageHeaderFactory.ConvertHeadersToText(replyMsg.Headers),
                DefaultObjectByteConverter.ToText(replyMsg.Data));
        }
    }

    /// <summary>
    /// Any exception from the error callback is logged and swallowed.
    /// </summary>
    private void TryInvokeHandlerErrorAction(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, Action<Exception> errorHandlerAction, Exception exception)
    {
        try
        {
            errorHandlerAction.Invoke(exception);
        }
        catch (Exception ex)
        {
            logger.LogWarning(EventIds.SubscriptionErrorHandlerFailed, ex, "Nats client with id '{Id}' error handler for address '{Address}' threw an exception.", applicationInstanceId, channelAddress);
        }
    }

    /// <summary>
    /// Publish messages have no reply subject, so they return at once. Publishing failures are
    /// logged rather than thrown, because this runs inside the catch blocks of HandleMessageAsync.
    /// </summary>
    private async Task TryPublishReplyWithInvalidPayloadStatusAsync(ApplicationInstanceId applicationInstanceId,
        NatsMsg<byte[]> receivedMessage, InvalidPayloadStatus status, CancellationToken ct)
    {
        if (!IsRequestMessage(receivedMessage)) return;
        try
        {
            await PublishReplyWithInvalidPayloadStatusAsync(applicationInstanceId, receivedMessage, status, ct);
        }
        catch (Exception ex)
        {
            logger.LogWarning(EventIds.SendingReplyWithInvalidPayloadStatusFailed, ex, "Publishing reply with invalid payload status {Status} failed.", status);
        }
    }

    /// <summary>
    /// An error reply is only built when the request carries a header version that parses and whose
    /// major is at least V2's major. Example: a request with no version header, or with "1.0.0",
    /// gets only a warning and no reply. "2.1.0" gets a reply built with that version, the status
    /// code and the status message.
    /// </summary>
    private async Task PublishReplyWithInvalidPayloadStatusAsync(ApplicationInstanceId applicationInstanceId, NatsMsg<byte[]> receivedMessage, InvalidPayloadStatus status, CancellationToken ct)
    {
        if (!messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.HeaderVersionHeaderKey,
                out var requestMessageVersionText) ||
            !SemVer.TryParse(requestMessageVersionText, out var requestMessageVersion) ||
            requestMessageVersion.Major < HeaderVersions.V2.Major)
        {
            logger.LogWarning(EventIds.CreatingReplyWithInvalidPayloadStatusFailed, "Failed to create reply with invalid payload status {Status} based on missing/unsupported header version '{Version}' in request. Must be V2 or higher", status, requestMessageVersionText);
            return;
        }
        
        var replyMsg = messageFactory.CreateReplyMessageFromInvalidRequestMessage(
            applicationInstanceId, receivedMessage, requestMessageVersion, status.Code, status.Message);
        // No message type is known for an error reply, so empty strings are passed to produce the
        // type info used in trace logging.
        await PublishReplyMessageThroughArrivalConnectionAsync(applicationInstanceId, receivedMessage, replyMsg,
            messageTypeAttributeService.GetMessageTypeInfo(string.Empty, string.Empty), ct);
    }
}
