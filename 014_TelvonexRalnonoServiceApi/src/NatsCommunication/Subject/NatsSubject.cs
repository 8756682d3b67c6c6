/*
 * Wraps one NATS subject for request/reply messaging with JSON payloads and version headers.
 * RequestAsync serializes the payload, adds the application id, a fresh correlation id and the
 * version from the payload type's MessageVersionAttribute, sends it under a retry-forever policy
 * and checks the reply's version before deserializing. StartSubscribeAndReplyAsync keeps at most
 * one subscription per instance; each incoming message is validated, deserialized, handled and
 * answered on the connection it arrived on, with failures routed to the error callback instead of
 * being thrown. Logger is used without null checks, so callers assign it first, as the channel
 * classes do.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Policies;
using Microsoft.Extensions.Logging;
using NATS.Client;
using Polly;
using Polly.Retry;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

internal class NatsSubject : INatsSubject
{
    /// <summary>
    /// Header keys written on every outgoing message and read back from incoming ones.
    /// </summary>
    internal static readonly string ApplicationInstanceIdHeaderKey = "applicationInstanceId";
    internal static readonly string CorrelationIdHeaderKey = "correlationId";
    internal static readonly string MessageVersionHeaderKey = "messageVersion";
    /// <summary>
    /// Guid format "N": 32 hex digits without hyphens.
    /// </summary>
    internal static readonly string CorrelationIdGuidFormat = "N";

    private readonly INatsConnectionProvider natsConnectionProvider;
    private readonly IPolicyFactory policyFactory;
    private readonly IObjectByteConverter objectByteConverter;

    /// <summary>
    /// Non-null while a subscription is active; it guards against a second subscription and is
    /// cleared by UnsubscribeFromSubject.
    /// </summary>
    private IAsyncSubscription? subscription;

    public string Subject { get; }

    public ILogger? Logger { get; set; }

    /// <summary>
    /// The default empty subject fails the whitespace check, so a real subject must always be
    /// passed; an omitted policy factory or converter falls back to the built-in Polly and JSON
    /// implementations.
    /// </summary>
    public NatsSubject(INatsConnectionProvider natsConnectionProvider, string subject = "", IPolicyFactory? policyFactory = null, IObjectByteConverter? objectByteConverter = null)
    {
        if (string.IsNullOrWhiteSpace(subject))
        {
            throw new ArgumentException("The subject must not be empty.", nameof(subject));
        }

        Subject = subject;
        this.natsConnectionProvider = natsConnectionProvider;
        this.policyFactory = policyFactory ?? new PolicyFactory();
        this.objectByteConverter = objectByteConverter ?? new DefaultObjectByteConverter();
    }

    public async Task<TOut?> RequestAsync<TIn, TOut>(TIn requestPayload, CancellationToken ct = default)
        where TIn : class, new()
        where TOut : class, new()
    {
        try
        {
            var connection = await natsConnectionProvider.GetConnectionAsync(ct);
            var requestPayloadBytes = objectByteConverter.ToBytes(requestPayload);
            // Reads the version from TIn's attribute before anything is sent; a missing attribute
            // ends the request here, wrapped in NatsSubjectException.
            var requestMessageVersionV1 = GetMessageVersion(typeof(TIn));

            // The message, and so its correlation id, is built once and reused by every retry.
            var requestMsg = CreateMessage(Subject, requestPayloadBytes, requestMessageVersionV1.VersionText);

            // Each attempt asks the provider for a connection again, so a retry uses whatever
            // connection is current at that moment. Because NATSTimeoutException is retried, a
            // request nobody answers repeats with growing waits until ct is cancelled.
            var replyMsg = await GetRequestRetryPolicy().ExecuteAsync(async cancellationToken => await GetReplyMessageForRequestAsync(await natsConnectionProvider.GetConnectionAsync(cancellationToken), requestMsg, cancellationToken), ct);

            // A missing, malformed or different-major version header on the reply throws here and
            // is wrapped below.
            ValidateReplyMessage(replyMsg, typeof(TOut));

            return objectByteConverter.ToObject<TOut>(replyMsg.Data);
        }
        catch (OperationCanceledException opex)
        {
            Logger!.LogWarning(opex, "Request to {Subject} was canceled", Subject);
            throw;
        }
        catch (Exception ex)
        {
            Logger!.LogError(ex, "Request to {Subject} failed.", Subject);
            throw new NatsSubjectException($"Request to {Subject} failed", ex);
        }
    }

    public async Task StartSubscribeAndReplyAsync<TIn, TOut>(Func<TIn, TOut> messageHandlerFunc, Action<Exception>? errorCallback = null, CancellationToken ct = default)
        where TIn : class, new()
        where TOut : class, new()
    {
        // Checked before the try block, so ExistingSubscriptionException reaches the caller
        // unwrapped.
        if (subscription != null)
        {
            throw new ExistingSubscriptionException("Cannot start a new subscription for " + Subject + " before unsubscribing the existing one");
        }

        try
        {
            var connection = await natsConnectionProvider.GetConnectionAsync(ct);

            // The subscribe call is retried on connection and bad-subscription errors. The
            // callback runs for each arriving message and lets no exception escape, because
            // HandleMessageAndSendResponse routes failures to WrapErrorCallback.
            subscription = await GetSubscribeRetryPolicy().ExecuteAsync(async cancellationToken => (await natsConnectionProvider.GetConnectionAsync(cancellationToken)).SubscribeAsync(Subject, (_, args) =>
            {
                HandleMessageAndSendResponse(messageHandlerFunc, args.Message, exception => WrapErrorCallback(errorCallback, exception));
            }), ct);
        }
        catch (OperationCanceledException opex)
        {
            Logger!.LogWarning(opex, "Subscribing to {Subject} was canceled", Subject);
            throw;
        }
        catch (Exception ex)
        {
            Logger!.LogError(ex, "Subscribing to {Subject} failed.", Subject);
            throw new NatsSubjectException("Subscribing to " + Subject + " failed.", ex);
        }
    }

    /// <summary>
    /// Only logs at trace level when no subscription is held.
    /// </summary>
    public void UnsubscribeFromSubject()
    {
        if (subscription == null)
        {
            Logger!.LogTrace("No existing subscription for {Subject} to unsubscribe from", Subject);
            return;
        }

        try
        {
            Logger!.LogDebug("Unsubscribing from {Subject} ...", Subject);
            subscription.Unsubscribe();
            Logger!.LogDebug("Finished unsubscribing from {Subject}", Subject);
        }
        catch (NATSException ex)
        {
            // Only NATSException is wrapped; other exceptions propagate unchanged, though the
            // finally block still clears the subscription.
            Logger!.LogError(ex, "Failed unsubscribing from subject {Subject}", Subject);
            throw new NatsSubjectException("Failed unsubscribing from subject " + Subject, ex);
        }
        finally
        {
            // Runs even when Unsubscribe throws, so the instance always ends with no recorded
            // subscription and can subscribe again.
            subscription.Dispose();
            subscription = null;
        }
    }

    /// <summary>
    /// Logs the handling error, then calls the caller's callback if one was given; an exception
    /// thrown by the callback is logged and swallowed so it never escapes the message callback.
    /// </summary>
    private void WrapErrorCallback(Action<Exception>? errorCallback, Exception exception)
    {
        try
        {
            Logger!.LogError(exception, "Error during message handling for subject {Subject}", Subject);
            errorCallback?.Invoke(exception);
        }
        catch (Exception callbackException)
        {
            Logger!.LogError(callbackException, "Error during invoking error callback for subject {Subject}", Subject);
        }
    }

    /// <summary>
    /// The version comes only from MessageVersionAttribute on the type; a type without it cannot be
    /// sent or validated and raises NotSupportedException.
    /// </summary>
    private static SemVer GetMessageVersion(Type messageType)
        => (Attribute.GetCustomAttribute(messageType, typeof(MessageVersionAttribute)) as MessageVersionAttribute)?.Version ?? throw new NotSupportedException("Missing version attribute for message type " + messageType.FullName);

    /// <summary>
    /// Overridable point for choosing the connection a reply is published on; by default it is the
    /// connection whose subscription delivered the message.
    /// </summary>
    protected virtual IConnection GetConnectionFromArrivalSubscription(Msg message) => message.ArrivalSubscription.Connection;

    /// <summary>
    /// Returns false, with a warning, when the message has no headers or the key's value is empty
    /// or whitespace; value is null in that case.
    /// </summary>
    private bool TryGetHeaderValue(Msg requestMsg, string headerKey, out string? value)
    {
        value = null;

        if (!requestMsg.HasHeaders)
        {
            Logger!.LogWarning("Missing headers for request message.");
            return false;
        }

        var actualValue = requestMsg.Header[headerKey];
        if (string.IsNullOrWhiteSpace(actualValue))
        {
            Logger!.LogWarning("Missing header value for {HeaderKey}", headerKey);
            return false;
        }

        value = actualValue;
        return true;
    }

    /// <summary>
    /// Compares the message's version header with the version declared on messageType. Example:
    /// with 1.2.0 expected, a header of 1.3.1 only logs a warning, while 2.0.0 or a missing or
    /// unparsable header throws NotSupportedException.
    /// </summary>
    private void ValidateMessageVersion(Msg msg, Type messageType)
    {
        var expectedMessageVersionSemVer = GetMessageVersion(messageType);

        // An expected major version of 0 disables all checks, including the check for a missing
        // header.
        if (expectedMessageVersionSemVer.Major == 0)
        {
            return; // Version not to be validated
        }

        if (!TryGetHeaderValue(msg, MessageVersionHeaderKey, out var messageVersionHeaderValue))
        {
            throw new NotSupportedException($"Missing message version header '{MessageVersionHeaderKey}' for message. Expected version '{expectedMessageVersionSemVer}'");
        }

        if (!SemVer.TryParse(messageVersionHeaderValue, out var messageVersionValueSemVer))
        {
            throw new NotSupportedException($"Invalid message version format '{messageVersionHeaderValue}' in header. Expected version '{expectedMessageVersionSemVer}'");
        }

        if (expectedMessageVersionSemVer.Major != messageVersionValueSemVer.Major)
        {
            throw new NotSupportedException($"Incompatible major version number for message version '{messageVersionValueSemVer}'. Expected version '{expectedMessageVersionSemVer}'");
        }

        if (expectedMessageVersionSemVer != messageVersionValueSemVer)
        {
            Logger!.LogWarning("Message version {Version} differ in minor and/or patch version number for expected version {ExpectedVersion}", messageVersionValueSemVer, expectedMessageVersionSemVer);
        }
    }

    /// <summary>
    /// A new policy is built on each call; it retries sending on timeouts, missing servers,
    /// connection failures, a closed connection and slow-consumer errors.
    /// </summary>
    private AsyncRetryPolicy GetRequestRetryPolicy()
    {
        var actionDescription = "send request for subject '" + Subject + "'";
        return policyFactory.CreateRetryForeverPolicy(
            Logger,
            exception =>
                exception is
                    NATSTimeoutException or
                    NATSNoServersException or
                    NATSConnectionException or
                    NATSConnectionClosedException or
                    NATSSlowConsumerException,
            actionDescription);
    }

    /// <summary>
    /// Retries creating the subscription on bad-subscription, connection and IO errors; any other
    /// exception fails at once.
    /// </summary>
    private AsyncRetryPolicy GetSubscribeRetryPolicy()
    {
        var actionDescription = "create subscription for subject '" + Subject + "'";
        return policyFactory.CreateRetryForeverPolicy(
            Logger,
            exception =>
                exception is
                    NATSBadSubscriptionException or
                    NATSConnectionClosedException or
                    NATSConnectionException or
                    IOException,
            actionDescription);
    }

    private static async Task<Msg> GetReplyMessageForRequestAsync(IConnection connection, Msg requestMsg, CancellationToken ct)
        => await connection.RequestAsync(requestMsg, ct);

    private Msg CreateMessage(string subject, byte[] data, string messageVersion, string? correlationId = null)
    {
        var headers = CreateMessageHeaders(messageVersion, correlationId);
        return new Msg(subject, headers, data);
    }

    /// <summary>
    /// Without a correlation id a new Guid is generated; a supplied id not in "N" format only
    /// triggers a warning and is still sent unchanged.
    /// </summary>
    private MsgHeader CreateMessageHeaders(string messageVersion, string? correlationId = null)
    {
        if (correlationId == null)
        {
            correlationId = Guid.NewGuid().ToString(CorrelationIdGuidFormat);
        }
        else if (!Guid.TryParseExact(correlationId, CorrelationIdGuidFormat, out _))
        {
            Logger!.LogWarning("Header value '{Value}' for header '{HeaderKey}' was not in the correct format.", correlationId, CorrelationIdHeaderKey);
        }

        return new MsgHeader
        {
            [ApplicationInstanceIdHeaderKey] = natsConnectionProvider.ApplicationId,
            [CorrelationIdHeaderKey] = correlationId,
            [MessageVersionHeaderKey] = messageVersion,
        };
    }

    /// <summary>
    /// Pipeline for one incoming request: validate the version, deserialize, run the handler,
    /// serialize, publish. Each step wraps its failure in RequestMessageHandlerException, and any
    /// failure stops the pipeline, so no reply is published and the requester receives none.
    /// </summary>
    private void HandleMessageAndSendResponse<TIn, TOut>(Func<TIn, TOut> messageHandlerFunc, Msg requestMsg, Action<Exception> errorCallback)
        where TIn : class, new()
        where TOut : class, new()
    {
        try
        {
            ValidateRequestMessage(requestMsg, typeof(TIn));

            var requestObject = ConvertToObject<TIn>(requestMsg);
            var replyObject = InvokeMessageHandlerFunc(messageHandlerFunc, requestObject);

            var replyBytes = ConvertToBytes(replyObject);

            PublishReplyMessage(requestMsg, replyBytes, typeof(TOut));
        }
        catch (Exception e)
        {
            errorCallback(e);
        }
    }

    /// <summary>
    /// Reply validation is not wrapped here; RequestAsync wraps whatever it throws.
    /// </summary>
    private void ValidateReplyMessage(Msg replyMsg, Type replyMessageType)
    {
        ValidateMessageVersion(replyMsg, replyMessageType);
    }

    /// <summary>
    /// Wrapping marks validation failures as request-handling errors for the error callback.
    /// </summary>
    private void ValidateRequestMessage(Msg requestMsg, Type requestMessageType)
    {
        try
        {
            ValidateMessageVersion(requestMsg, requestMessageType);
        }
        catch (Exception ex)
        {
            throw new RequestMessageHandlerException("Failed to validate message", ex);
        }
    }

    private TIn ConvertToObject<TIn>(Msg message)
        where TIn : class, new()
    {
        try
        {
            return objectByteConverter.ToObject<TIn>(message.Data);
        }
        catch (Exception ex)
        {
            throw new RequestMessageHandlerException($"Failed to deserialize message data as {typeof(TIn).Name}", ex);
        }
    }

    private static TOut InvokeMessageHandlerFunc<TIn, TOut>(Func<TIn, TOut> messageHandlerFunc, TIn requestObject)
        where TIn : class, new()
        where TOut : class, new()
    {
        try
        {
            return messageHandlerFunc.Invoke(requestObject);
        }
        catch (Exception ex)
        {
            throw new RequestMessageHandlerException("The message handler threw an exception", ex);
        }
    }

    private byte[] ConvertToBytes<TOut>(TOut replyObject)
        where TOut : class, new()
    {
        try
        {
            return objectByteConverter.ToBytes(replyObject);
        }
        catch (Exception ex)
        {
            throw new RequestMessageHandlerException($"Failed to serialize object of type as {typeof(TOut).Name}", ex);
        }
    }

    /// <summary>
    /// Replies on the request's Reply subject, carrying over the request's correlation id when one
    /// is present (a new one is generated otherwise) and stamping the version of the reply type.
    /// </summary>
    private void PublishReplyMessage(Msg requestMessage, byte[] replyBytes, Type replyMessageType)
    {
        try
        {
            string? correlationId = null;
            if (TryGetHeaderValue(requestMessage, CorrelationIdHeaderKey, out var correlationIdHeaderValue))
            {
                correlationId = correlationIdHeaderValue;
            }

            var replyMessageVersion = GetMessageVersion(replyMessageType);
            var replyMsg = CreateMessage(requestMessage.Reply, replyBytes, replyMessageVersion.VersionText, correlationId);

            // Publishes on the connection the request arrived on rather than the provider's
            // current one.
            var requestConnection = GetConnectionFromArrivalSubscription(requestMessage);
            requestConnection.Publish(replyMsg);
        }
        catch (Exception e)
        {
            throw new RequestMessageHandlerException("Failed to publish reply message", e);
        }
    }
}
