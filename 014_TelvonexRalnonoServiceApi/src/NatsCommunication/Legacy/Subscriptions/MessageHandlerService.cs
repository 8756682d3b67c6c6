/*
 * Keeps publish and request-reply handlers in a per-channel MessageHandlerRegistry and sends each
 * received NATS message to the matching handler. A received message goes through
 * HandleMessageAsync to HandleMessageInternalAsync, which traces it and picks a handler by header
 * version. A missing header counts as V1 and uses the channel's single handler. V2 up to the
 * factory's maximum supported major is looked up by message id, message version and whether the
 * message has a reply subject. The headers are then checked against the chosen handler's type and
 * the handler is invoked. Request handlers' replies, and error-status replies built from the
 * InvalidPayloadStatus that any failure carries, are published through the connection the request
 * arrived on.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using IMessageTypeAttributeService = Telvonex.Ralnono.ServiceApi.AsyncApi.Message.IMessageTypeAttributeService;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions;

/// <summary>
/// Holds only injected services and no per-channel state. Each call is given the registry of the
/// channel it concerns, so one instance can serve many channels.
/// </summary>
internal class MessageHandlerService : IMessageHandlerService
{
    private readonly ILogger<MessageHandlerService> logger;
    private readonly IMessageTypeAttributeService messageTypeAttributeService;
    /// <summary>
    /// Builds reply messages, both from a handler's reply bytes and from a status code and message
    /// when a request could not be handled.
    /// </summary>
    private readonly IMessageFactory messageFactory;
    /// <summary>
    /// Reads header values from received messages, renders headers as text for trace logs and
    /// reports the highest header major version this side supports.
    /// </summary>
    private readonly IMessageHeaderFactory messageHeaderFactory;
    /// <summary>
    /// Checks a received message's headers against the type the chosen handler handles.
    /// </summary>
    private readonly INatsMessageValidator natsMessageValidator;
    /// <summary>
    /// Returns the connection a given message arrived on, so that replies leave through that same
    /// connection.
    /// </summary>
    private readonly IArrivingSubscriptionConnectionProvider arrivingSubscriptionConnectionProvider;

    public MessageHandlerService(ILogger<MessageHandlerService> logger,
        IMessageTypeAttributeService messageTypeAttributeService,
        IMessageFactory messageFactory,
        IMessageHeaderFactory messageHeaderFactory,
        INatsMessageValidator natsMessageValidator,
        IArrivingSubscriptionConnectionProvider arrivingSubscriptionConnectionProvider)
    {
        this.logger = logger;
        this.messageTypeAttributeService = messageTypeAttributeService;
        this.messageFactory = messageFactory;
        this.messageHeaderFactory = messageHeaderFactory;
        this.natsMessageValidator = natsMessageValidator;
        this.arrivingSubscriptionConnectionProvider = arrivingSubscriptionConnectionProvider;
    }

    /// <summary>
    /// The "message" category only appears in log and exception texts; the registry itself is given
    /// the handler object.
    /// </summary>
    public void AddPublishMessageHandler(ChannelAddress channelAddress, MessageHandlerRegistry messageHandlerRegistry,
        IPublishMessageHandler messageHandler)
    {
        AddHandler(channelAddress, messageHandlerRegistry, messageHandler, "message");
    }

    /// <summary>
    /// The "request-reply" category is used only in log and exception texts, the same as for
    /// publish handlers.
    /// </summary>
    public void AddRequestMessageHandler(ChannelAddress channelAddress, MessageHandlerRegistry messageHandlerRegistry,
        IRequestMessageHandler messageHandler)
    {
        AddHandler(channelAddress, messageHandlerRegistry, messageHandler, "request-reply");
    }

    /// <summary>
    /// Takes the message id and version from the type's attributes and removes the publish or
    /// request entry chosen by isRequestReply. A missing entry throws SubscriptionException rather
    /// than returning a result, so the result only tells whether the registry is now empty.
    /// </summary>
    public RemoveHandlerResult RemoveHandler(ChannelAddress channelAddress,
        MessageHandlerRegistry messageHandlerRegistry, Type messageType, bool isRequestReply)
    {
        var messageId = messageTypeAttributeService.GetMessageId(messageType);
        var messageVersion = messageTypeAttributeService.GetMessageVersion(messageType);
        var messageTypeInfo = messageTypeAttributeService.GetMessageTypeInfo(messageType);

        if (!messageHandlerRegistry.TryRemoveHandler(messageId, messageVersion, isRequestReply))
        {
            logger.LogWarning("Failed removing handler for messages with {MessageTypeInfo} for address {Address}, " +
                              "no handler found.", messageTypeInfo, channelAddress);
            throw new SubscriptionException($"Failed removing handler for message with {messageTypeInfo} " +
                                            $"for address {channelAddress}, no handler found");
        }

        // Checked after the removal, so removing the only handler of a channel yields LastRemoved.
        var lastHandlerRemoved = !messageHandlerRegistry.HasRegisteredHandlers();

        // The placeholder is "last " with a trailing space or empty, giving "Unregistered last
        // handler" or "Unregistered handler".
        logger.LogDebug("Unregistered {IsLastHandler}handler for messages with {MessageTypeInfo} for address " +
                        "{Address}.", lastHandlerRemoved ? "last " : "", messageTypeInfo, channelAddress);

        return lastHandlerRemoved
            ? RemoveHandlerResult.LastRemoved
            : RemoveHandlerResult.Removed;
    }

    /// <summary>
    /// Runs for every message received on a channel. Cancellation propagates, and all other
    /// failures are absorbed here and answered with an error-status reply where one can be sent.
    /// Callers therefore only see OperationCanceledException.
    /// </summary>
    public async Task HandleMessageAsync(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage, MessageHandlerRegistry messageHandlerRegistry,
        CancellationToken ct)
    {
        // An already cancelled token throws before any logging, handler lookup or reply is
        // attempted.
        ct.ThrowIfCancellationRequested();

        try
        {
            await HandleMessageInternalAsync(applicationInstanceId, channelAddress, receivedMessage,
                messageHandlerRegistry, ct);
        }
        catch (OperationCanceledException)
        {
            // Must come before the general catch, which would otherwise answer a cancellation with
            // an internal-server-error reply.
            throw;
        }
        catch (HandleMessageException e)
        {
            // Expected failures already carry their status, so the reply uses it as is and no
            // further log is written here.
            TryPublishReplyWithInvalidPayloadStatus(applicationInstanceId, receivedMessage, e.Status);
        }
        catch (Exception e)
        {
            // Any unexpected exception becomes the InternalServerError status after this warning.
            logger.LogWarning(EventIds.InternalServerError, e,
                "Handling of received message failed for address {Address} for Nats client with id '{Id}'. " +
                "Sending internal server error reply.", channelAddress, applicationInstanceId);

            TryPublishReplyWithInvalidPayloadStatus(applicationInstanceId, receivedMessage,
                InvalidPayloadStatus.InternalServerError);
        }
    }

    /// <summary>
    /// Both public add methods end here. A handler whose type uses header version V1 is refused
    /// when the registry holds any handler at all. The check looks only at the new handler's header
    /// version. Duplicate entries are refused by the registry, and both refusals throw
    /// ExistingHandlerException after a warning.
    /// </summary>
    private void AddHandler(ChannelAddress channelAddress, MessageHandlerRegistry messageHandlerRegistry,
        INatsSubscriptionMessageHandler<Task> messageHandler, string messageCategory)
    {
        var handlerType = messageHandler.GetHandledType();
        var messageTypeInfo = messageTypeAttributeService.GetMessageTypeInfo(handlerType);

        // Example: a channel already holding a V2 handler and then given a V1 handler throws here,
        // before any id or version lookup.
        if (messageTypeAttributeService.GetHeaderVersion(handlerType) == HeaderVersions.V1 &&
            messageHandlerRegistry.HasRegisteredHandlers())
        {
            logger.LogWarning("Failed adding handler for address {Address}. Multiple handlers not supported " +
                              "for messages with header version {HeaderVersionV1}. Ignored {MessageCategory} handler " +
                              "for message {MessageTypeInfo}.", channelAddress, HeaderVersions.V1.VersionText,
                messageCategory, messageTypeInfo);
            throw new ExistingHandlerException($"Failed adding handler for address {channelAddress}. " +
                                               "Multiple handlers not supported for messages with header version " +
                                               $"{HeaderVersions.V1}. " +
                                               $"Ignored {messageCategory} handler for message {messageTypeInfo}.");
        }

        var messageId = messageTypeAttributeService.GetMessageId(handlerType);
        var messageVersion = messageTypeAttributeService.GetMessageVersion(handlerType);

        // False means the registry kept its existing entry and did not store the new handler.
        var addedHandler =
            messageHandlerRegistry.TryAddHandler(messageId, messageVersion, messageHandler);

        if (addedHandler)
        {
            logger.LogDebug("Added handler for address {Address} with {MessageCategory} handler for message " +
                            "{MessageTypeInfo}.", channelAddress, messageCategory, messageTypeInfo);
            return;
        }

        logger.LogWarning("Failed adding handler for address {Address}. Existing {MessageCategory} handler " +
                          "for {MessageTypeInfo}, new handler ignored.", channelAddress, messageCategory,
            messageTypeInfo);
        throw new ExistingHandlerException($"Failed adding handler for address {channelAddress}. " +
                                           $"Existing {messageCategory} handler for {messageTypeInfo}, " +
                                           "new handler ignored.");
    }

    /// <summary>
    /// The order is needed because header validation depends on the type of the handler that was
    /// selected, so the handler must be found first. Each step throws HandleMessageException on
    /// failure.
    /// </summary>
    private async Task HandleMessageInternalAsync(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage, MessageHandlerRegistry messageHandlerRegistry,
        CancellationToken ct)
    {
        TraceLogReceivedMessage(applicationInstanceId, channelAddress, receivedMessage);

        var handlerForMessage = GetHandlerForMessage(applicationInstanceId, channelAddress,
            receivedMessage, messageHandlerRegistry);

        ValidateReceivedMessageHeaders(applicationInstanceId, channelAddress, receivedMessage,
            handlerForMessage.GetHandledType());

        await InvokeRegisteredHandlerAsync(applicationInstanceId, channelAddress, receivedMessage, handlerForMessage,
            ct);
    }

    private void TraceLogReceivedMessage(ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress,
        NATS.Client.Msg receivedMessage)
    {
        // The guard avoids converting headers and payload bytes to text when trace logging is off.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Nats client with id '{ClientId}' received message on address {Address}. Headers: " +
                            "'{Headers}'. Data: '{Data}'.", applicationInstanceId, channelAddress,
                messageHeaderFactory.ConvertHeadersToText(receivedMessage.Header),
                DefaultObjectByteConverter.ToText(receivedMessage.Data));
        }
    }

    /// <summary>
    /// Chooses the lookup strategy from the message's header version. No header means V1 and the
    /// single-handler path. A version at or above V2 whose major is within
    /// GetMaxSupportedMajorHeaderVersion() takes the id-based path. Anything else, for example a
    /// major above that maximum, is logged and answered with UnsupportedHeaderVersion.
    /// </summary>
    private INatsSubscriptionMessageHandler<Task> GetHandlerForMessage(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage, MessageHandlerRegistry messageHandlerRegistry)
    {
        var headerVersion = GetValidatedHeaderVersion(applicationInstanceId, channelAddress, receivedMessage);

        if (headerVersion == HeaderVersions.V1)
        {
            return GetHandlerForSingleMessageTypeChannel(applicationInstanceId, messageHandlerRegistry, channelAddress);
        }
        
        if (headerVersion >= HeaderVersions.V2 && headerVersion.Major <= messageHeaderFactory.GetMaxSupportedMajorHeaderVersion())
        {
            return GetHandlerForMultiMessageTypeChannel(applicationInstanceId, channelAddress, receivedMessage,
                messageHandlerRegistry);
        }

        LogNotSupportedHeaderVersion(applicationInstanceId,channelAddress, receivedMessage);

        throw new HandleMessageException(InvalidPayloadStatus.UnsupportedHeaderVersion);
    }

    /// <summary>
    /// A missing header version header means a V1 message and is not an error. A header that is
    /// present but does not parse as SemVer gives InvalidHeaders with the raw text appended.
    /// </summary>
    private SemVer GetValidatedHeaderVersion(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage)
    {
        if (!messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.HeaderVersionHeaderKey,
                out var headerVersion))
        {
            return HeaderVersions.V1;
        }

        if (SemVer.TryParse(headerVersion, out var semVer))
        {
            return semVer;
        }

        // The value cannot be null here because TryGetValue returned true.
        LogInvalidHeaderVersion(applicationInstanceId, channelAddress, receivedMessage, headerVersion!);

        throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(
            InvalidPayloadStatus.InvalidHeaders, $"Invalid header version: {headerVersion}."));
    }

    /// <summary>
    /// Logging only: the results of both TryGetValue calls are ignored, so absent id or version
    /// headers are passed to GetMessageTypeInfo as whatever the out values hold.
    /// </summary>
    private void LogInvalidHeaderVersion(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage, string headerVersionText)
    {
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageIdHeaderKey,
            out var messageIdOfMessage);
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageVersionHeaderKey,
            out var messageVersionOfMessage);

        logger.LogWarning(EventIds.InvalidHeaderValue, "Nats client with id '{ClientId}' received message " +
                                                       "{MessageTypeInfo} with invalid header version " +
                                                       "{HeaderVersion} on address {Address}.", applicationInstanceId,
            messageTypeAttributeService.GetMessageTypeInfo(messageIdOfMessage, messageVersionOfMessage),
            headerVersionText, channelAddress);
    }

    /// <summary>
    /// V1 messages are not matched by id, so the channel's single registered handler is used. The
    /// message fails with UnsupportedRequest when no single handler is found. It fails with
    /// InvalidHeaders when the handler's own type is not V1, for example a V2 handler receiving a
    /// message without a header version.
    /// </summary>
    private INatsSubscriptionMessageHandler<Task> GetHandlerForSingleMessageTypeChannel(
        ApplicationInstanceId applicationInstanceId, MessageHandlerRegistry messageHandlerRegistry,
        ChannelAddress channelAddress)
    {
        if (!messageHandlerRegistry.TryGetSingleHandler(out var singleMessageHandler))
        {
            logger.LogWarning(EventIds.MissingSingleMessageChannelHandler,
                "Nats client with id '{Id}' has no registered handler for single message type channel with address " +
                "{Address}.", applicationInstanceId, channelAddress);
            throw new HandleMessageException(InvalidPayloadStatus.UnsupportedRequest);
        }

        if (messageTypeAttributeService.GetHeaderVersion(singleMessageHandler.GetHandledType()) ==
            HeaderVersions.V1)
        {
            return singleMessageHandler;
        }

        throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(
            InvalidPayloadStatus.InvalidHeaders,
            "Missing or wrong header version for registered handler. Found handler does not support " +
            "'1.0.0'."));
    }

    /// <summary>
    /// Looks the handler up by message id, parsed message version and request flag. The same id and
    /// version can therefore map to different publish and request handlers, and a message without a
    /// reply subject only matches publish handlers.
    /// </summary>
    private INatsSubscriptionMessageHandler<Task> GetHandlerForMultiMessageTypeChannel(
        ApplicationInstanceId applicationInstanceId, ChannelAddress channelAddress,
        NATS.Client.Msg receivedMessage, MessageHandlerRegistry messageHandlerRegistry)
    {
        GetValidatedHeaderValues(applicationInstanceId, channelAddress, receivedMessage, out var messageId,
            out var receivedMessageVersion);

        var isRequestMessage = IsRequestMessage(receivedMessage);

        var getHandlerResult = messageHandlerRegistry.TryGetHandler(messageId, receivedMessageVersion,
            isRequestMessage, out var handlerForMessage);

        // The lookup result is only visible at trace level; a miss below is not logged as a
        // warning.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Get handler finished with result {GetHandlerResult} for {MessageCategory} message " +
                            "{MessageTypeInfo} for Nats client with id '{Id}'.", getHandlerResult,
                GetMessageCategory(isRequestMessage), messageTypeAttributeService.GetMessageTypeInfo(messageId,
                    receivedMessageVersion), applicationInstanceId);
        }

        if (!getHandlerResult)
        {
            // No matching handler gives UnsupportedRequest, which is only sent back if the message
            // is a request.
            throw new HandleMessageException(InvalidPayloadStatus.UnsupportedRequest);
        }

        // Not null because TryGetHandler returned true.
        return handlerForMessage!;
    }

    /// <summary>
    /// Succeeds only if the message id header is present, the message version header is present and
    /// that version parses as SemVer. For example, an id with version "abc" fails, and the error
    /// text includes both raw header values.
    /// </summary>
    private void GetValidatedHeaderValues(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage,
        out AsyncApi.MessageHeader.MessageId messageId, out SemVer receivedMessageVersion)
    {
        var hasMessageIdHeader = messageHeaderFactory.TryGetValue(receivedMessage,
            MessageHeaderFactory.MessageIdHeaderKey, out var messageIdHeader);

        var hasMessageVersionHeader =
            messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageVersionHeaderKey,
                out var messageVersionHeader);

        if (hasMessageIdHeader && hasMessageVersionHeader && SemVer.TryParse(messageVersionHeader,
                out receivedMessageVersion))
        {
            messageId = new AsyncApi.MessageHeader.MessageId(messageIdHeader!);
            return;
        }

        logger.LogWarning(EventIds.InvalidHeaderValue, "Received message with invalid header values on address " +
                                                       "{Address} for Nats client with id '{Id}'.", channelAddress,
            applicationInstanceId);
        throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(
            InvalidPayloadStatus.InvalidHeaders, "Invalid value for either message id and/or message version: " +
                                                 messageTypeAttributeService.GetMessageTypeInfo(messageIdHeader,
                                                     messageVersionHeader) + "."));
    }

    /// <summary>
    /// Used only for the trace log text.
    /// </summary>
    private static string GetMessageCategory(bool isRequestMessage)
    {
        return isRequestMessage ? "request" : "publish";
    }

    /// <summary>
    /// A non-blank reply subject marks a request. This decides both the handler lookup and whether
    /// an error reply can be sent at all.
    /// </summary>
    private static bool IsRequestMessage(NATS.Client.Msg receivedMessage)
    {
        return !string.IsNullOrWhiteSpace(receivedMessage.Reply);
    }

    /// <summary>
    /// Logging only: reads the raw header version, id and version again, ignoring whether each
    /// header exists.
    /// </summary>
    private void LogNotSupportedHeaderVersion(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage)
    {
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.HeaderVersionHeaderKey,
            out var headerVersion);
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageIdHeaderKey,
            out var messageIdOnMessage);
        messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.MessageVersionHeaderKey,
            out var messageVersionOnMessage);

        logger.LogWarning(EventIds.ReceivedNotSupportedHeaderVersion, "Nats client with id '{ClientId}' received " +
                                                                      "message {MessageTypeInfo} with not supported " +
                                                                      "header version '{HeaderVersion}' on address " +
                                                                      "{Address}.",
            applicationInstanceId,
            messageTypeAttributeService.GetMessageTypeInfo(messageIdOnMessage, messageVersionOnMessage),
            headerVersion, channelAddress);
    }

    /// <summary>
    /// The validator checks the headers against the handled type. Its
    /// InvalidMessageHeadersException becomes InvalidHeaders with the validator's message appended,
    /// and the original is kept as inner exception.
    /// </summary>
    private void ValidateReceivedMessageHeaders(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage, Type handledType)
    {
        try
        {
            natsMessageValidator.ValidateMessageHeaders(receivedMessage, handledType);
        }
        catch (InvalidMessageHeadersException e)
        {
            logger.LogWarning(EventIds.InvalidHeaders, e, "Received message with invalid headers on address {Address} " +
                                                          "for Nats client with id '{Id}'.", channelAddress,
                applicationInstanceId);
            throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(
                InvalidPayloadStatus.InvalidHeaders, e.Message), e);
        }
    }

    /// <summary>
    /// Dispatches by concrete handler type. Publish handlers return nothing to send. Request
    /// handlers return reply bytes, which are published with the handler's reply type. Any other
    /// implementation of the interface is rejected with InternalServerError.
    /// </summary>
    private async Task InvokeRegisteredHandlerAsync(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, NATS.Client.Msg receivedMessage,
        INatsSubscriptionMessageHandler<Task> handler, CancellationToken ct)
    {
        try
        {
            switch (handler)
            {
                case PublishMessageHandler publishSubscriptionHandler:
                    await publishSubscriptionHandler.HandleReceivedBytesAsync(receivedMessage.Data, ct);
                    break;

                case RequestMessageHandler requestSubscriptionMessageHandler:
                    var replyMessageBytes = await
                        requestSubscriptionMessageHandler.HandleReceivedBytesAsync(receivedMessage.Data, ct);
                    // Publishing failures are swallowed inside, so a handler that succeeded is
                    // never followed by an error-status reply because its own reply could not be
                    // sent.
                    TryPublishReplyMessage(applicationInstanceId, requestSubscriptionMessageHandler.GetReplyType(),
                        receivedMessage, replyMessageBytes);
                    break;

                default:
                    logger.LogWarning("Unknown handler type {HandlerType}.", handler.GetType());
                    throw new HandleMessageException(InvalidPayloadStatus.InternalServerError);
            }
        }
        catch (OperationCanceledException)
        {
            // A cancelled handler is only traced and rethrown. Its error action is not invoked and
            // no status is produced.
            if (logger.IsEnabled(LogLevel.Trace))
            {
                logger.LogTrace("Nats client with id '{Id}' message handler for {MessageTypeInfo} on address " +
                                "'{Address}' was cancelled.", applicationInstanceId,
                    messageTypeAttributeService.GetMessageTypeInfo(handler.GetHandledType()), channelAddress);
            }

            throw;
        }
        catch (HandleMessageException)
        {
            // Lets the status from the default branch through unchanged instead of wrapping it as
            // HandlerProcessingError below.
            throw;
        }
        catch (Exception e)
        {
            logger.LogWarning(EventIds.HandlerProcessingError, e, "Message handler for {MessageTypeInfo} failed " +
                                                                  "on address '{Address}' for Nats client with id " +
                                                                  "'{Id}'.",
                messageTypeAttributeService.GetMessageTypeInfo(handler.GetHandledType()), channelAddress,
                applicationInstanceId);
            // The handler's own error callback receives the exception before the
            // HandlerProcessingError status is raised, so it runs once per failed invocation.
            TryInvokeHandlerErrorAction(applicationInstanceId, channelAddress, handler.HandleError, e);
            throw new HandleMessageException(InvalidPayloadStatus.HandlerProcessingError, e);
        }
    }

    /// <summary>
    /// Builds the reply from the request and the handler's bytes and publishes it. Failures in
    /// building or publishing are only logged, because this runs after the handler has already
    /// completed.
    /// </summary>
    private void TryPublishReplyMessage(ApplicationInstanceId applicationInstanceId, Type replyType,
        NATS.Client.Msg requestMessage, byte[] replyBytes)
    {
        try
        {
            var replyMsg =
                messageFactory.CreateReplyMessageFromRequestMessage(applicationInstanceId, requestMessage,
                    replyBytes, replyType);
            PublishReplyMessageThroughArrivalConnection(applicationInstanceId, requestMessage, replyMsg,
                messageTypeAttributeService.GetMessageTypeInfo(replyType));
        }
        catch (Exception e)
        {
            logger.LogWarning(EventIds.SendingReplyWithValidPayloadStatusFailed, e, "Publishing reply message " +
                                                                                    "{MessageTypeInfo} with valid " +
                                                                                    "payload failed for subject '{Subject}' " +
                                                                                    "for Nats client with id {Id}.",
                messageTypeAttributeService.GetMessageTypeInfo(replyType), requestMessage.Subject,
                applicationInstanceId);
        }
    }

    private void PublishReplyMessageThroughArrivalConnection(ApplicationInstanceId applicationInstanceId,
        NATS.Client.Msg requestMessage, NATS.Client.Msg replyMsg, string replyMessageTypeInfo)
    {
        // Uses the connection the request arrived on rather than any other connection.
        arrivingSubscriptionConnectionProvider.GetConnection(requestMessage).Publish(replyMsg);

        // Traced only after Publish returned, so the entry does not appear when publishing threw.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Nats client with id '{Id}' published a reply message {MessageTypeInfo} on subject " +
                            "'{Subject}'. Headers: '{Headers}'. Data: '{Data}'.", applicationInstanceId,
                replyMessageTypeInfo,
                replyMsg.Subject, messageHeaderFactory.ConvertHeadersToText(replyMsg.Header),
                DefaultObjectByteConverter.ToText(replyMsg.Data));
        }
    }

    /// <summary>
    /// A throwing error callback is only logged, so it cannot replace the HandlerProcessingError
    /// status raised right after.
    /// </summary>
    private void TryInvokeHandlerErrorAction(ApplicationInstanceId applicationInstanceId,
        ChannelAddress channelAddress, Action<Exception> errorHandlerAction, Exception exception)
    {
        try
        {
            errorHandlerAction.Invoke(exception);
        }
        catch (Exception e)
        {
            logger.LogWarning(EventIds.SubscriptionErrorHandlerFailed, e, "Nats client with id '{Id}' error handler " +
                                                                          "for address '{Address}' threw an " +
                                                                          "exception.", applicationInstanceId,
                channelAddress);
        }
    }

    /// <summary>
    /// Publish messages have no reply subject and nothing to answer, so they return at once. Errors
    /// are logged and not thrown, because this is called from the catch blocks of
    /// HandleMessageAsync.
    /// </summary>
    private void TryPublishReplyWithInvalidPayloadStatus(ApplicationInstanceId applicationInstanceId,
        NATS.Client.Msg receivedMessage, InvalidPayloadStatus status)
    {
        if (!IsRequestMessage(receivedMessage))
        {
            return;
        }

        try
        {
            PublishReplyWithInvalidPayloadStatus(applicationInstanceId, receivedMessage, status);
        }
        catch (Exception e)
        {
            logger.LogWarning(EventIds.SendingReplyWithInvalidPayloadStatusFailed, e, "Publishing reply with invalid " +
                                                                                      "payload status {Status} " +
                                                                                      "failed.", status);
        }
    }

    /// <summary>
    /// An error reply needs a header version whose major is at least V2's. Otherwise only a warning
    /// is written. For example, a request with an unparsable header version first fails with
    /// InvalidHeaders, and then gets no reply here because the same TryParse fails again.
    /// </summary>
    private void PublishReplyWithInvalidPayloadStatus(ApplicationInstanceId applicationInstanceId,
        NATS.Client.Msg receivedMessage, InvalidPayloadStatus status)
    {
        if (!messageHeaderFactory.TryGetValue(receivedMessage, MessageHeaderFactory.HeaderVersionHeaderKey,
                out var headerVersion)
            || !SemVer.TryParse(headerVersion, out var parsedHeaderVersion)
            || parsedHeaderVersion.Major < HeaderVersions.V2.Major)
        {
            logger.LogWarning(EventIds.CreatingReplyWithInvalidPayloadStatusFailed, "Failed to create reply with " +
                                                                                    "invalid payload status " +
                                                                                    "{Status} based on missing/" +
                                                                                    "unsupported header version " +
                                                                                    "'{Version}' in request. " +
                                                                                    "Must be V2 or higher", status,
                headerVersion);
            return;
        }

        // The reply is built with the request's own parsed header version and the status code and
        // message.
        var requestReplyMsg = messageFactory.CreateReplyMessageFromInvalidRequestMessage(applicationInstanceId,
            receivedMessage, parsedHeaderVersion, status.Code, status.Message);

        // Error replies have no reply type, so the type info for the trace log is built from empty
        // id and version values.
        PublishReplyMessageThroughArrivalConnection(applicationInstanceId, receivedMessage, requestReplyMsg,
            messageTypeAttributeService.GetMessageTypeInfo(string.Empty, string.Empty));
    }
}
