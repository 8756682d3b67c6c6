/*
 * Shared lifecycle for a subscription to one channel. SubscribeAsync gets a connection and hands
 * it to the derived SubscribeToChannelAsync; failures other than cancellation become
 * SubscriptionException. DisposeAsync unsubscribes once, and unsubscribe errors are logged but
 * never thrown; after disposal SubscribeAsync throws ObjectDisposedException. Derived handlers use
 * the protected helpers to turn received bytes into validated messages and replies into validated
 * bytes, where payload problems become HandleMessageException carrying an invalid-request or
 * invalid-reply status.
 */
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.Logging;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;

internal abstract class SubscriptionBase<TChannel>(
    ILogger logger,
    IConnectionProvider connectionProvider,
    IObjectByteConverter objectByteConverter,
    IMessageTypeAttributeService messageTypeAttributeService,
    IMessagePayloadValidator messagePayloadValidator) : IAsyncDisposable
    where TChannel : IChannel
{
    /// <summary>
    /// The address is resolved once from the channel type when the instance is created.
    /// </summary>
    protected ChannelAddress ChannelAddress { get; } = ChannelAddressUtils.GetAddress<TChannel>();

    private bool disposed;

    public ValueTask DisposeAsync()
    {
        return DisposeCoreAsync();
    }

    internal async Task SubscribeAsync(CancellationToken ct)
    {
        // Only subscribing checks for disposal; disposing twice is a silent no-op.
        ThrowIfDisposed();

        try
        {
            var connection = await connectionProvider.GetConnectionAsync(ct);
            await SubscribeToChannelAsync(connection, ct);
        }
        catch (OperationCanceledException e)
        {
            logger.LogDebug(e, "Canceled subscribing to {Address} for message {MessageInfo}.", ChannelAddress, GetHandledMessageInfo());
            throw;
        }
        catch (Exception e)
        {
            var messageInfo = GetHandledMessageInfo();
            logger.LogWarning(EventIds.SubscribeFailed, e, "Failed subscribing to {Address} for message {MessageInfo}.", ChannelAddress, messageInfo);
            // Cancellation is handled by the catch above, so it never gets wrapped here.
            throw new SubscriptionException($"Failed subscribing to {ChannelAddress} for message {messageInfo}.", e);
        }
    }

    protected abstract Task SubscribeToChannelAsync(IChannelConnection connection, CancellationToken ct);

    protected virtual async ValueTask DisposeCoreAsync()
    {
        if (disposed)
            return;

        try
        {
            // UnsubscribeAsync catches its own errors, so the finally mainly makes sure the flag
            // is set even if an unexpected exception escapes.
            await UnsubscribeAsync();
        }
        finally
        {
            disposed = true;
        }
    }

    private async Task UnsubscribeAsync()
    {
        try
        {
            // No token is passed, so disposal is never canceled while unsubscribing.
            var connection = await connectionProvider.GetConnectionAsync();
            await UnsubscribeFromChannelAsync(connection, CancellationToken.None);
        }
        catch (Exception e)
        {
            var messageInfo = GetHandledMessageInfo();
            logger.LogWarning(EventIds.UnsubscribeFailed, e, "Failed unsubscribing from {Address} for message {MessageInfo}.", ChannelAddress, messageInfo);
        }
    }

    protected abstract Task UnsubscribeFromChannelAsync(IChannelConnection connection, CancellationToken ct);

    /// <summary>
    /// Deserialization errors and validation errors both arrive as InvalidMessagePayloadException
    /// and are turned into a HandleMessageException with the invalid-request status, the original
    /// message appended.
    /// </summary>
    protected TIn ConvertToValidatedMessage<TIn>(byte[] receivedMessagePayloadBytes) where TIn : class, new()
    {
        try
        {
            var validatedMessage = ConvertToMessage<TIn>(receivedMessagePayloadBytes);
            ValidateMessagePayload(validatedMessage, EventIds.ReceivedInvalidMessagePayload);
            return validatedMessage;
        }
        catch (InvalidMessagePayloadException e)
        {
            throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(InvalidPayloadStatus.InvalidRequestPayload, e.Message), e);
        }
    }

    private TIn ConvertToMessage<TIn>(byte[] payloadBytes) where TIn : class, new()
    {
        try
        {
            return objectByteConverter.ToObject<TIn>(payloadBytes);
        }
        catch (Exception e)
        {
            var typeName = typeof(TIn).Name;
            logger.LogWarning(EventIds.DeserializingMessageError, e, "Failed to deserialize message data as {TypeName}.", typeName);
            // The converter's exception is logged here and not kept as the inner exception, so
            // callers see only the type name.
            throw new InvalidMessagePayloadException("Failed to deserialize message data to object of type " + typeName);
        }
    }

    /// <summary>
    /// Returns quietly on success; otherwise it logs with the given event id, so incoming and
    /// outgoing failures log under different ids.
    /// </summary>
    private void ValidateMessagePayload<TIn>(TIn messagePayload, EventId eventId) where TIn : class, new()
    {
        if (messagePayloadValidator.Validate(messagePayload, out var validationResults))
            return;

        var typeName = typeof(TIn).Name;
        var exception = new InvalidMessagePayloadException(validationResults);
        logger.LogWarning(eventId, "Validation failed for message type {TypeName}: {ValidationResultMessage}", typeName, exception.Message);
        throw new InvalidMessagePayloadException(validationResults);
    }

    /// <summary>
    /// The reply is validated before serialization, so an invalid reply is never turned into bytes;
    /// failures carry the invalid-reply status.
    /// </summary>
    protected byte[] ValidateAndConvertToBytes<TOut>(TOut replyObject) where TOut : class, new()
    {
        try
        {
            ValidateMessagePayload(replyObject, EventIds.HandlerCreatedInvalidReplyPayload);
            return ConvertToBytes(replyObject);
        }
        catch (InvalidMessagePayloadException e)
        {
            throw new HandleMessageException(InvalidPayloadStatus.CreateStatusWithAppendedMessage(InvalidPayloadStatus.InvalidReplyPayload, e.Message), e);
        }
    }

    private byte[] ConvertToBytes<TOut>(TOut replyObject) where TOut : class, new()
    {
        try
        {
            return objectByteConverter.ToBytes(replyObject);
        }
        catch (Exception e)
        {
            var typeName = typeof(TOut).Name;
            logger.LogWarning(EventIds.SerializingMessageError, e, "Failed to serialize object to type {TypeName}.", typeName);
            throw new InvalidMessagePayloadException("Failed to serialize object to type " + typeName + ".");
        }
    }

    /// <summary>
    /// Throws NotSupportedException if TMessage lacks the id or version attribute.
    /// </summary>
    protected string GetMessageInfo<TMessage>()
    {
        return messageTypeAttributeService.GetMessageTypeInfo<TMessage>();
    }

    /// <summary>
    /// Supplies the message description used in the subscribe and unsubscribe log and exception
    /// messages.
    /// </summary>
    protected abstract string GetHandledMessageInfo();

    private void ThrowIfDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException(GetType().Name, $"Object related to channel interface '{typeof(TChannel).Name}' is disposed.");
    }
}
