/*
 * Implements a requester interface for a request-reply channel through a DispatchProxy. Invoke
 * accepts only RequestAsync and passes its request and token to ProcessRequestReplyAsync. That
 * method gets a connection, validates and serializes the request, sends it, then deserializes and
 * validates the reply before returning it. Cancellation is rethrown unchanged, AsyncApiException
 * passes through, and other failures become CommunicationException.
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
public class RequestReplyChannelProxy<TChannel, TRequest, TReply> : ChannelProxyBase<TChannel>
    where TChannel : IRequestReplyChannel<TRequest, TReply>
    where TRequest : class, new()
    where TReply : class, new()
{
    private const string RequestAsyncMethodName = nameof(IRequester<TChannel, TRequest, TReply>.RequestAsync);


    internal static IRequester<TChannel, TRequest, TReply> CreateProxy(ILoggerFactory loggerFactory, IConnectionProvider connectionProvider, IObjectByteConverter objectByteConverter, IMessagePayloadValidator messagePayloadValidator)
    {
        // The cast through object works because the generated proxy derives from this class;
        // Initialize must run before the requester is returned.
        var requester = Create<IRequester<TChannel, TRequest, TReply>, RequestReplyChannelProxy<TChannel, TRequest, TReply>>();
        ((RequestReplyChannelProxy<TChannel, TRequest, TReply>)(object)requester).Initialize(loggerFactory, connectionProvider, objectByteConverter, messagePayloadValidator);
        return requester;
    }

    /// <summary>
    /// Matching is by name alone; args[0] is the request and args[1] the token, in the interface's
    /// parameter order.
    /// </summary>
    protected override object? Invoke(System.Reflection.MethodInfo? targetMethod, object?[]? args)
    {
        ThrowIfNotInitialized();

        if (targetMethod!.Name == RequestAsyncMethodName)
        {
            // The returned Task<TReply> serves as the result of the caller's RequestAsync call.
            return ProcessRequestReplyAsync((TRequest)args![0]!, (CancellationToken)args[1]!);
        }

        throw new InvalidOperationException($"Unexpected method call ({targetMethod}, Args: {string.Join(", ", args!)}) on {ChannelTypeHelper.GetDisplayStringForChannelType<TChannel>()}");
    }

    /// <summary>
    /// Invoke always passes a token, so the default value is only used by direct calls.
    /// </summary>
    private async Task<TReply> ProcessRequestReplyAsync(TRequest requestPayload, CancellationToken ct = default)
    {
        try
        {
            var connection = await ConnectionProvider.GetConnectionAsync(ct);

            ValidateMessagePayload(requestPayload);

            var requestPayloadBytes = ObjectByteConverter.ToBytes(requestPayload);

            var replyBytes = await connection.RequestAsync<TRequest, TReply>(ChannelAddress, requestPayloadBytes, ct);
            
            Logger.LogTrace("Received reply to request sent on address '{Address}'.", ChannelAddress);

            // A reply that fails to deserialize throws from the converter and reaches the general
            // catch below.
            var replyPayload = ObjectByteConverter.ToObject<TReply>(replyBytes);

            // Replies are validated like requests but fail with InvalidReplyPayloadException,
            // which lets callers tell a bad reply from a bad request.
            ValidateReplyPayload(replyPayload);

            return replyPayload;
        }
        catch (OperationCanceledException)
        {
            // Unlike the other failures, cancellation is logged at Debug without the exception
            // object.
            Logger.LogDebug("Request to address '{Address}' was canceled.", ChannelAddress);
            throw;
        }
        catch (Exception e)
        {
            Logger.LogWarning(EventIds.RequestReplyFailed, e, "Sending request message of type {TypeName} to address '{Address}' failed.", typeof(TRequest).Name, ChannelAddress);
            
            // AsyncApiException types pass through unchanged, and anything else is wrapped with
            // the original as inner exception.
            if (e is AsyncApiException)
                throw;

            throw new CommunicationException($"Request to address '{ChannelAddress}' failed.", e);
        }
    }

    private void ValidateReplyPayload(TReply replyPayload)
    {
        // Uses the same validator as outgoing requests, so the reply type's validation attributes
        // apply here.
        var valid = MessagePayloadValidator.Validate(replyPayload, out var validationResults);

        if (!valid)
            throw new InvalidReplyPayloadException(validationResults);
    }
}
