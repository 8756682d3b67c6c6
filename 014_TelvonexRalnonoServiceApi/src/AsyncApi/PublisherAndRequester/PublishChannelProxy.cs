/*
 * Implements a publisher interface for a publish-subscribe channel through a DispatchProxy. Every
 * call on the interface arrives in Invoke, which accepts only PublishAsync and forwards its
 * payload and token to ProcessPublishAsync. That method gets a connection, validates the payload,
 * serializes it and publishes it to the channel address. Cancellation is logged and rethrown
 * unchanged, AsyncApiException passes through, and any other failure is wrapped in
 * CommunicationException.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.Logging;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.PublisherAndRequester;

[UsedImplicitly]
public class PublishChannelProxy<TChannel, TMessage> : ChannelProxyBase<TChannel> where TChannel : IPublishSubscribeChannel<TMessage> where TMessage : class, new()
{
    private const string PublishAsyncMethodName = nameof(IPublisher<TChannel, TMessage>.PublishAsync);

    internal static IPublisher<TChannel, TMessage> CreateProxy(ILoggerFactory loggerFactory, IConnectionProvider connectionProvider, IObjectByteConverter objectByteConverter, IMessagePayloadValidator messagePayloadValidator)
    {
        // The object Create returns both implements the interface and derives from this class,
        // which makes the cast through object valid; it must be initialized before anyone calls
        // it.
        var publisher = Create<IPublisher<TChannel, TMessage>, PublishChannelProxy<TChannel, TMessage>>();
        ((PublishChannelProxy<TChannel, TMessage>)(object)publisher).Initialize(loggerFactory, connectionProvider, objectByteConverter, messagePayloadValidator);
        return publisher;
    }

    /// <summary>
    /// Dispatch goes by method name only; args[0] is the payload and args[1] the cancellation
    /// token, following the interface's parameter order.
    /// </summary>
    protected override object? Invoke(System.Reflection.MethodInfo? targetMethod, object?[]? args)
    {
        ThrowIfNotInitialized();

        if (targetMethod!.Name == PublishAsyncMethodName)
        {
            // The Task is returned without being awaited, so it becomes the result of the caller's
            // PublishAsync call.
            return ProcessPublishAsync((TMessage)args![0]!, (CancellationToken)args[1]!);
        }

        throw new InvalidOperationException($"Unexpected method call ({targetMethod}, Args: {string.Join(", ", args!)}) on {ChannelTypeHelper.GetDisplayStringForChannelType<TChannel>()}");
    }

    private async Task ProcessPublishAsync(TMessage messagePayload, CancellationToken ct)
    {
        try
        {
            // The connection is obtained before validation, so a payload error appears only once a
            // connection is available.
            var connection = await ConnectionProvider.GetConnectionAsync(ct);

            ValidateMessagePayload(messagePayload);

            var messagePayloadBytes = ObjectByteConverter.ToBytes(messagePayload);
            await connection.PublishAsync<TMessage>(ChannelAddress, messagePayloadBytes, ct);
            Logger.LogTrace("Published message to {Address}", ChannelAddress);
        }
        catch (OperationCanceledException e)
        {
            Logger.LogDebug(e, "Publishing message to {Address} was canceled.", ChannelAddress);
            throw;
        }
        catch (Exception e)
        {
            // Every non-cancellation failure is logged here, including those rethrown unchanged
            // below.
            Logger.LogWarning(EventIds.PublishingMessageFailed, e, "Publishing message of type {TypeName} to {Address} failed.", typeof(TMessage).Name, ChannelAddress);

            // AsyncApiException types are kept as they are so callers can catch them directly;
            // everything else becomes CommunicationException with the original as inner exception.
            if (e is AsyncApiException)
                throw;

            throw new CommunicationException($"Publishing message to {ChannelAddress} failed.", e);
        }
    }
}
