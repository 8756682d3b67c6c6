/*
 * Adapts the channel-connection abstraction to a NATS client. ConnectAsync opens one connection
 * through a resilience pipeline, using options from an options provider, and the publish, request
 * and subscribe calls each need that connection and an instance that is not disposed. Outgoing
 * messages are built by a message factory from the message type's attributes and sent through a
 * send pipeline, and request replies are checked for valid headers and for a nonzero status-code
 * header. Subscriptions are shared per channel address: the first handler opens a NATS
 * subscription, later handlers join its handler registry, and removing the last handler disposes
 * it, all under one semaphore. Connection events from the client are mapped to connection states
 * and forwarded to the registered listeners.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.ExceptionServices;

using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Status;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

using Microsoft.Extensions.Logging;

using NATS.Client.Core;

using IMessageTypeAttributeService = Telvonex.Ralnono.ServiceApi.AsyncApi.Message.IMessageTypeAttributeService;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;

/// <summary>
/// NATS-based implementation of <see cref="IChannelConnection"/> for messaging.
/// </summary>
internal sealed class NatsChannelConnection : IChannelConnection
{
    /// <summary>
    /// Channel address parameter whose value is filled from the connected server's id when a
    /// request subject is built; an address using it fails if the connection has no server id.
    /// </summary>
    private const string NatsServerIdParameterKey = "nats-server-id";

    /// <summary>
    /// One shared read-only result for addresses without parameters, so no dictionary is allocated
    /// per call; any attempt to add to it throws.
    /// </summary>
    private static readonly IDictionary<string, string> EmptyChannelParameters =
        new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

    //NATS-specific implementation details
    public const string UnknownClientName = "Unknown";

    public TimeSpan ConnectionDrainTimeoutTimeSpan { get; set; }

    /// <summary>
    /// Only GetOptionsAsync takes this semaphore, so calls to the options provider run one at a
    /// time.
    /// </summary>
    private readonly SemaphoreSlim certificateToReplaceSemaphore = new(1, 1);
    /// <summary>
    /// Guards activeSubscriptions, a plain Dictionary; holding it across lookup, creation and
    /// disposal keeps those steps for an address from interleaving.
    /// </summary>
    private readonly SemaphoreSlim activeSubscriptionsSemaphore = new(1, 1);
    /// <summary>
    /// At most one NATS subscription per channel address; its handler registry holds the publish
    /// and request handlers added for that address.
    /// </summary>
    private readonly IDictionary<ChannelAddress, NatsConnectionSubscription>
        activeSubscriptions = new Dictionary<ChannelAddress, NatsConnectionSubscription>();

    private readonly ApplicationInstanceId applicationInstanceId;
    private readonly IResiliencePipelineFactory resiliencePipelineFactory;
    private readonly IEnumerable<INatsClientConnectionEventListener> natsClientConnectionEventListeners;
    private readonly IMessageTypeAttributeService messageTypeAttributeService;
    private readonly INatsOptionsProvider natsOptionsProvider;
    private readonly IMessageHeaderFactory messageHeaderFactory;
    private readonly IMessageHandlerService messageHandlerService;
    private readonly ILogger<NatsChannelConnection> logger;
    private readonly ILoggerFactory loggerFactory;
    private readonly INatsMessageValidator natsMessageValidator;
    private readonly IMessageFactory messageFactory;
    private readonly INatsConnectionProvider natsConnectionProvider;
    private readonly INatsSubscriptionInfoProvider subscriptionInfoProvider;
    /// <summary>
    /// Set once DisposeAsync runs, even if disposing the connection throws; later calls to the
    /// guarded methods then fail with ObjectDisposedException.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Null until ConnectToNatsBrokerAsync gets an open connection from the provider; code that
    /// dereferences it with ! relies on ThrowIfConnectionIsNotInitialized having run first.
    /// </summary>
    private INatsConnection? connection;

    public NatsChannelConnection(ApplicationInstanceId applicationInstanceId,
                                 ILogger<NatsChannelConnection> logger,
                                 ILoggerFactory loggerFactory,
                                 IResiliencePipelineFactory resiliencePipelineFactory,
                                 IEnumerable<INatsClientConnectionEventListener> natsClientConnectionEventListeners,
                                 IMessageTypeAttributeService messageTypeAttributeService,
                                 INatsOptionsProvider natsOptionsProvider,
                                 IMessageHeaderFactory messageHeaderFactory,
                                 IMessageHandlerService messageHandlerService,
                                 INatsMessageValidator natsMessageValidator,
                                 IMessageFactory messageFactory,
                                 INatsConnectionProvider natsConnectionProvider,
                                 INatsSubscriptionInfoProvider subscriptionInfoProvider)
    {
        this.applicationInstanceId = applicationInstanceId;
        this.logger = logger;
        this.loggerFactory = loggerFactory;
        this.resiliencePipelineFactory = resiliencePipelineFactory;
        this.natsClientConnectionEventListeners = natsClientConnectionEventListeners;
        this.messageTypeAttributeService = messageTypeAttributeService;
        this.natsOptionsProvider = natsOptionsProvider;
        this.messageHeaderFactory = messageHeaderFactory;
        this.messageHandlerService = messageHandlerService;
        this.natsMessageValidator = natsMessageValidator;
        this.messageFactory = messageFactory;
        this.natsConnectionProvider = natsConnectionProvider;
        this.subscriptionInfoProvider = subscriptionInfoProvider;
    }

    /// <summary>
    /// A second call after a successful connect only logs and returns. The attempt runs inside the
    /// start-connection pipeline with the caller's token, and failures go through
    /// HandlePipelineException.
    /// </summary>
    public async Task ConnectAsync(CancellationToken ct)
    {
        ThrowIfDisposed();

        if (connection is not null)
        {
            logger.LogDebug("Nats client with id '{Id}' tried connecting but the connection was already initialized.",
                            applicationInstanceId);
            return;
        }

        var resiliencePipeline =
            resiliencePipelineFactory.GetPipelineForStartConnection(logger, applicationInstanceId);

        try
        {
            // The delegate gets the pipeline's token, and ConnectToNatsBrokerAsync reads fresh
            // options each time it runs.
            await resiliencePipeline.ExecuteAsync(async cancellationToken =>
                                                      await ConnectToNatsBrokerAsync(cancellationToken), ct);
        }
        catch (Exception ex)
        {
            HandlePipelineException("Creating a connection", ex, ct);
            // HandlePipelineException always throws, so this rethrow is not reached at run time;
            // it only ends the catch block.
            throw;
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (disposed)
        {
            return;
        }

        try
        {
            if (connection is not null)
            {
                // Handlers are detached after the connection is disposed, so any events raised
                // while disposing still reach the listeners.
                await connection.DisposeAsync();
                RemoveConnectionEventHandlers();
            }
        }
        finally
        {
            // Inside finally so that a throwing connection dispose still marks the instance
            // disposed, and the next call returns early.
            disposed = true;
        }
    }

    /// <summary>
    /// Registers a request-reply handler that maps request bytes to reply bytes. The error
    /// handler's OnSubscriptionError becomes the failure callback. Several handlers can share one
    /// address because they go into the registry of the shared subscription.
    /// </summary>
    async Task IChannelConnection.SubscribeAsync<TChannel, TRequest, TReply>(ChannelAddress channelAddress,
                                                                             Func<byte[], CancellationToken, Task<byte[]>> handler,
                                                                             INotifySubscriptionError<TChannel> errorHandler,
                                                                             CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        // Gets or creates the shared subscription for this address under the subscriptions
        // semaphore; if creation fails it throws here and nothing is registered.
        var natsConnectionSubscription = await GetNatsConnectionSubscriptionAsync(channelAddress, ct);
        var requestType = typeof(TRequest);
        var replyType = typeof(TReply);
        var errorCallback = new Action<Exception>(errorHandler.OnSubscriptionError);
        // The request and reply types are stored with the handler; UnregisterHandlerAsync later
        // passes the request type with isRequestReply set to true.
        var requestMessageHandler = new RequestMessageHandler(requestType, replyType, handler, errorCallback);
        messageHandlerService.AddRequestMessageHandler(channelAddress, natsConnectionSubscription.HandlerRegistry,
                                                       requestMessageHandler);
    }

    /// <summary>
    /// Removes by request type in request-reply mode; unlike subscribing, it does not check for
    /// disposal or an open connection.
    /// </summary>
    async Task IChannelConnection.UnsubscribeAsync<TChannel, TRequest, TReply>(ChannelAddress channelAddress,
                                                                               CancellationToken ct) =>
        await UnregisterHandlerAsync(channelAddress, typeof(TRequest), true, ct);

    /// <summary>
    /// Same flow as the request-reply overload, but the handler returns no reply bytes and is
    /// stored as a publish handler for the message type.
    /// </summary>
    async Task IChannelConnection.SubscribeAsync<TChannel, TMessage>(ChannelAddress channelAddress,
                                                                     Func<byte[], CancellationToken, Task> handler,
                                                                     INotifySubscriptionError<TChannel> errorHandler,
                                                                     CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        var natsConnectionSubscription = await GetNatsConnectionSubscriptionAsync(channelAddress, ct);
        var messageType = typeof(TMessage);
        var errorCallback = new Action<Exception>(errorHandler.OnSubscriptionError);
        var publishMessageHandler = new PublishMessageHandler(messageType, handler, errorCallback);
        messageHandlerService.AddPublishMessageHandler(channelAddress, natsConnectionSubscription.HandlerRegistry,
                                                       publishMessageHandler);
    }

    /// <summary>
    /// Mirrors the request-reply unsubscribe, passing the message type and false for
    /// isRequestReply.
    /// </summary>
    async Task IChannelConnection.UnsubscribeAsync<TChannel, TMessage>(ChannelAddress channelAddress,
                                                                       CancellationToken ct) =>
        await UnregisterHandlerAsync(channelAddress, typeof(TMessage), false, ct);

    async Task IChannelConnection.PublishAsync<TMessage>(ChannelAddress channelAddress, byte[] messageBytes,
                                                         CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        // The message is built once, before the pipeline runs, so every execution sends the same
        // subject, headers and data; only the send itself is inside the send-message pipeline.
        var publishMessage = CreateMessage<TMessage>(channelAddress, messageBytes);

        var resiliencePipeline =
            resiliencePipelineFactory.GetPipelineForSendMessage(logger, applicationInstanceId);

        var messageTypeName = typeof(TMessage).Name;

        try
        {
            await resiliencePipeline.ExecuteAsync(async cancellationToken =>
            {
                // The subject comes from the message factory; unlike RequestAsync, no channel
                // address parameters are injected here.
                await connection!.PublishAsync(publishMessage, cancellationToken: cancellationToken);
            }, ct);
        }
        catch (Exception ex)
        {
            HandlePipelineException($"Publishing a message of type {messageTypeName} on address {channelAddress}",
                                    ex, ct);
            throw;
        }

        // Guarded so the headers and payload are converted to text only when trace logging is on.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace(
                "Nats client with id '{Id}' published a message of type {Type} on address '{Address}'." +
                "Headers: '{Headers}'. Data: '{Data}'.",
                applicationInstanceId, messageTypeName, channelAddress,
                messageHeaderFactory.ConvertHeadersToText(publishMessage.Headers),
                DefaultObjectByteConverter.ToText(publishMessage.Data));
        }
    }

    /// <remarks>
    /// The call always calls the reply channel that means there is no awaited status code
    /// when the underlying service has no access right or the service is unknown.
    /// </remarks>
    async Task<byte[]> IChannelConnection.RequestAsync<TRequest, TReply>(ChannelAddress channelAddress,
                                                                         byte[] requestAsBytes,
                                                                         CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        var resiliencePipeline =
            resiliencePipelineFactory.GetPipelineForSendMessage(logger, applicationInstanceId);

        var requestTypeName = typeof(TRequest).Name;
        var replyTypeName = typeof(TReply).Name;
        var requestMessage = CreateMessage<TRequest>(channelAddress, requestAsBytes);

        // Assigned only inside the try; the catch always ends by throwing, so replyMsg is
        // definitely assigned afterwards.
        NatsMsg<byte[]> replyMsg;
        try
        {
            replyMsg = await resiliencePipeline.ExecuteAsync(async cancellationToken =>
            {
                // Computed inside the delegate, so the server id parameter is read from the
                // connection on each execution.
                var subject = GetSubjectWithInjectedChannelAddress(channelAddress, requestMessage.Subject);
                return await connection!.RequestAsync<byte[], byte[]>(subject, requestMessage.Data,
                                                                      requestMessage.Headers,
                                                                      cancellationToken: cancellationToken);
            }, ct);
        }
        catch (Exception ex)
        {
            HandlePipelineException(
                $"Sending request message of type {requestTypeName} and " +
                $"receiving reply of type {replyTypeName} on address {channelAddress}", ex, ct);
            throw;
        }

        // Logs the outgoing request's headers and data, not those of the reply.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace(
                "Nats client with id '{Id}' published a request message of type {RequestType} " +
                "and received a reply message of type {ReplyType} on address '{Address}'. " +
                "Headers: '{Headers}'. Data: '{Data}'.",
                applicationInstanceId, requestTypeName, replyTypeName, channelAddress,
                messageHeaderFactory.ConvertHeadersToText(requestMessage.Headers),
                DefaultObjectByteConverter.ToText(requestMessage.Data));
        }

        try
        {
            // Header validation runs before the status check, so a reply with invalid headers
            // surfaces as InvalidMessageHeadersException even when its status code is nonzero.
            natsMessageValidator.ValidateReplyMessageHeaders(requestMessage, replyMsg, typeof(TReply));
        }
        catch (InvalidMessageHeadersException ex)
        {
            logger.LogWarning(ex, "Nats client with id '{Id}' published a request message of type {RequestType} " +
                                  "and received a reply message of type {ReplyType} " +
                                  "with invalid headers on address '{Address}'.",
                              applicationInstanceId, requestTypeName, replyTypeName, channelAddress);

            throw;
        }

        // A reply with valid headers can still carry a failure status; this throws
        // InvalidReplyPayloadException for any nonzero code.
        CheckForInvalidPayloadStatusCode(replyMsg);

        // Only the payload bytes reach the caller; the reply headers are used only by the checks
        // above.
        return replyMsg.Data;
    }

    /// <summary>
    /// Without parameters the factory-built subject is used as is; with parameters the subject is
    /// rebuilt from the channel address, and the factory subject is ignored.
    /// </summary>
    private string GetSubjectWithInjectedChannelAddress(ChannelAddress channelAddress, string subject)
    {
        if (!channelAddress.HasParameters)
        {
            return subject;
        }

        var predefinedParameterValues = GetPredefinedChannelAddressParameterValues(channelAddress);

        // Only values this class knows are supplied: an address with the key nats-server-id gets
        // the connected server's id, while other keys get no value from here.
        return ChannelAddressUtils.InjectParameters(channelAddress, predefinedParameterValues);
    }

    private IDictionary<string, string> GetPredefinedChannelAddressParameterValues(ChannelAddress channelAddress)
    {
        // Repeats the caller's check so the method also works when called on its own.
        if (!channelAddress.HasParameters)
        {
            return EmptyChannelParameters;
        }

        // A new dictionary per call, because the server id is read from the connection each time.
        var channelAddressParameters = new Dictionary<string, string>();
        AddNatsServerIdAddressParameter(channelAddress, channelAddressParameters);
        return channelAddressParameters;
    }

    private void AddNatsServerIdAddressParameter(ChannelAddress channelAddress,
                                                 IDictionary<string, string> channelAddressParameters)
    {
        // Addresses without this key leave the dictionary empty.
        if (!channelAddress.ParameterKeys.Contains(NatsServerIdParameterKey))
        {
            return;
        }

        // The null-conditional covers a connection without server info; that case throws rather
        // than inject a null value.
        var serverInfoId = connection!.ServerInfo?.Id;

        if (serverInfoId == null)
        {
            throw new NatsChannelConnectionException("Could not retrieve NATS server id");
        }

        channelAddressParameters[NatsServerIdParameterKey] = serverInfoId;
    }

    /// <summary>
    /// Reads the message version, id and header version from TMessage's attributes and hands them,
    /// with the instance id, address, connection and payload, to the message factory.
    /// </summary>
    private NatsMsg<byte[]> CreateMessage<TMessage>(ChannelAddress channelAddress, byte[] messageData)
    {
        var asyncApiVersion = messageTypeAttributeService.GetMessageVersion<TMessage>();
        var messageId = messageTypeAttributeService.GetMessageId<TMessage>();
        var messageHeaderVersion = messageTypeAttributeService.GetHeaderVersion<TMessage>();

        // Callers have already checked that connection is set before reaching here.
        var message = messageFactory.CreateMessage(applicationInstanceId, channelAddress, connection, messageData,
                                                   asyncApiVersion, messageId, messageHeaderVersion);

        return message;
    }

    /// <summary>
    /// Throws only when the status-code header exists, parses as an invariant-culture integer and
    /// is not zero. A missing header, a value such as "abc", or "0" all return normally. A value of
    /// "3" throws with code 3 cast to HeaderReplyStatusCode, even if the enum has no such member.
    /// </summary>
    private void CheckForInvalidPayloadStatusCode(NatsMsg<byte[]> replyMsg)
    {
        if (messageHeaderFactory.TryGetValue(replyMsg, MessageHeaderFactory.StatusCodeHeaderKey,
                                             out var statusCode) &&
            int.TryParse(statusCode, NumberStyles.Integer, CultureInfo.InvariantCulture,
                         out var payloadStatusCode) && payloadStatusCode != 0)
        {
            // The status message header is optional; when it is absent a fixed fallback text is
            // used instead of failing a second time.
            if (!messageHeaderFactory.TryGetValue(replyMsg, MessageHeaderFactory.StatusMessageHeaderKey,
                                                  out var statusMessage))
            {
                statusMessage = "unknown status message";
            }

            throw new InvalidReplyPayloadException((HeaderReplyStatusCode)payloadStatusCode,
                                                   $"Reply has invalid payload with status message: {statusMessage}");
        }
    }

    private async Task<NatsConnectionSubscription> GetNatsConnectionSubscriptionAsync(ChannelAddress channelAddress,
                                                                                      CancellationToken ct)
    {
        // Check and create happen under one semaphore, so concurrent subscribers to the same
        // address end up sharing a single NATS subscription.
        await activeSubscriptionsSemaphore.WaitAsync(ct);
        try
        {
            if (activeSubscriptions.TryGetValue(channelAddress, out var natsConnectionSubscription))
            {
                return natsConnectionSubscription;
            }

            // Stored only after creation succeeds; if creation throws, the dictionary is unchanged
            // and the next call tries again.
            natsConnectionSubscription = await CreateNatsConnectionSubscriptionAsync(channelAddress, ct);
            activeSubscriptions.Add(channelAddress, natsConnectionSubscription);
            return natsConnectionSubscription;
        }
        finally
        {
            activeSubscriptionsSemaphore.Release();
        }
    }

    private async Task UnregisterHandlerAsync(ChannelAddress channelAddress, Type messageType, bool isRequestReply,
                                              CancellationToken ct)
    {
        // Holds the subscriptions semaphore for the whole removal, including disposing the
        // subscription, so a concurrent subscribe for the same address waits and then creates a
        // fresh one.
        await activeSubscriptionsSemaphore.WaitAsync(ct);
        try
        {
            // An address with no subscription is an error: it is logged as a warning and raised as
            // SubscriptionException.
            if (!activeSubscriptions.TryGetValue(channelAddress, out var natsConnectionSubscription))
            {
                var messageTypeInfo = messageTypeAttributeService.GetMessageTypeInfo(messageType);
                logger.LogWarning("Failed unsubscribing for messages with {MessageTypeInfo} for address {Address}, " +
                                  "no NATS subscription found.", messageTypeInfo, channelAddress);

                throw new SubscriptionException(
                    $"Failed unsubscribing for message with {messageTypeInfo} " +
                    $"for address {channelAddress}, no NATS subscription found");
            }

            var result = messageHandlerService.RemoveHandler(channelAddress,
                                                             natsConnectionSubscription.HandlerRegistry, messageType,
                                                             isRequestReply);

            // Any other result leaves the subscription open for the handlers that remain.
            if (result == RemoveHandlerResult.LastRemoved)
            {
                logger.LogDebug(
                    "Removed last handler for subscription for address {Address}, disposing subscription",
                    channelAddress);
                // Removed from the map before disposal, so even if DisposeAsync throws, the
                // address no longer points at the old subscription.
                activeSubscriptions.Remove(channelAddress);
                await natsConnectionSubscription.DisposeAsync();
            }
        }
        finally
        {
            activeSubscriptionsSemaphore.Release();
        }
    }

    private async Task<NatsConnectionSubscription> CreateNatsConnectionSubscriptionAsync(
        ChannelAddress channelAddress, CancellationToken ct)
    {
        // Each address gets its own empty handler registry, which SubscribeAsync fills afterwards.
        var messageHandlerRegistry = new MessageHandlerRegistry();

        var resiliencePipeline =
            resiliencePipelineFactory.GetPipelineForStartSubscription(logger, applicationInstanceId);

        INatsSub<byte[]> natsSubscription;
        try
        {
            natsSubscription = await resiliencePipeline.ExecuteAsync(async cancellationToken =>
            {
                // Subscribes on the raw internal address; no parameter values are injected here.
                // No token is handed over: the client ends the subscription when that token is
                // cancelled, and the caller's token covers only subscribing.
                return await connection!.SubscribeCoreAsync<byte[]>(channelAddress.InternalValue);
            }, ct);
        }
        catch (Exception ex)
        {
            HandlePipelineException($"Creating a subscription for address {channelAddress}", ex, ct);
            throw;
        }

        // As with the subscribe call, no caller token is passed on; the subscription is disposed
        // in UnregisterHandlerAsync when its last handler is removed.
        return new NatsConnectionSubscription(loggerFactory.CreateLogger<NatsConnectionSubscription>(),
                                              channelAddress,
                                              natsSubscription, messageHandlerRegistry, applicationInstanceId,
                                              messageHandlerService, subscriptionInfoProvider, CancellationToken.None);
    }

    /// <summary>
    /// Runs once per pipeline execution: reads options, opens a connection, attaches event
    /// handlers, then tells listeners the connection is established.
    /// </summary>
    private async Task ConnectToNatsBrokerAsync(CancellationToken ct)
    {
        var options = await GetOptionsAsync(ct);

        try
        {
            connection = await natsConnectionProvider.CreateOpenConnectionAsync(options);
            logger.LogDebug("Created connection for nats client with id '{Id}' to server '{ServerUrl}'.",
                            applicationInstanceId, options.Url);

            AddConnectionEventHandlers();
        }
        catch (Exception)
        {
            // On a first attempt where the provider throws, connection is still null and this does
            // nothing; otherwise it detaches the handlers, and removing one that was never
            // attached has no effect.
            RemoveConnectionEventHandlers();

            throw;
        }

        // Passes the client name from the connection options as the client id, whereas event
        // callbacks pass the application instance id; the state is read from the live connection.
        UpdateConnectionStateListeners(GetConnectionState(connection.ConnectionState),
                                       ConnectionEvent.ConnectionEstablished, connection.Opts.Name);
    }

    private async Task<NatsOpts> GetOptionsAsync(CancellationToken ct)
    {
        // The caller's token bounds both the wait for the semaphore and the provider call.
        await certificateToReplaceSemaphore.WaitAsync(ct);
        try
        {
            return await natsOptionsProvider.GetNatsOptionsAsync(applicationInstanceId, ct);
        }
        finally
        {
            certificateToReplaceSemaphore.Release();
        }
    }

    private void ThrowIfConnectionIsNotInitialized()
    {
        // Guard for publish, request and subscribe, which dereference connection afterwards.
        if (connection is null)
        {
            throw new NatsChannelConnectionException("Nats connection is not initialized.");
        }
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(nameof(NatsChannelConnection),
                                              $"Object related to client with id '{applicationInstanceId}' is disposed.");
        }
    }

    /// <summary>
    /// Handles potential cancellation request and rethrows transient exception from polly.
    /// </summary>
    /// <exception cref="OperationCanceledException">Throws if <paramref name="ct"/> has requested cancellation.</exception>
    private void HandlePipelineException(string connectionOperationText, Exception exception, CancellationToken ct)
    {
        // Logs only at debug level, since this method always throws and the caller sees the
        // result.
        logger.LogDebug(
            exception,
            "{ConnectionOperation} failed for async api client {Name}. Cancellation requested: {IsCancellationRequested}",
            connectionOperationText, applicationInstanceId, ct.IsCancellationRequested);
        // A requested cancellation takes precedence over the original failure, so callers see
        // OperationCanceledException instead of the pipeline's last exception.
        ct.ThrowIfCancellationRequested();

        // Rethrows the original exception with its stack trace preserved.
        ExceptionDispatchInfo.Capture(exception).Throw();
    }

    #region event handlers

    private void AddConnectionEventHandlers()
    {
        logger.LogTrace("Adding connection event handlers for client with id '{Id}'.", applicationInstanceId);
        // Called only after connection is assigned, which is why the ! is used.
        connection!.ConnectionOpened += OnConnectionOpened;
        connection.ConnectionDisconnected += OnConnectionDisconnected;
        connection.ReconnectFailed += OnReconnectFailed;
        connection.MessageDropped += OnMessageDropped;
        connection.LameDuckModeActivated += OnLameDuckMode;
    }

    private void RemoveConnectionEventHandlers()
    {
        // The null check lets this run from the failure path before any connection exists.
        if (connection is null)
        {
            return;
        }

        logger.LogTrace("Removing connection event handlers for client with id '{Id}'", applicationInstanceId);
        connection.ConnectionOpened -= OnConnectionOpened;
        connection.ConnectionDisconnected -= OnConnectionDisconnected;
        connection.ReconnectFailed -= OnReconnectFailed;
        connection.MessageDropped -= OnMessageDropped;
        connection.LameDuckModeActivated -= OnLameDuckMode;
    }

    /// <summary>
    /// Each handler casts sender to NatsConnection to read its state and returns a completed
    /// ValueTask, because all its work is synchronous.
    /// </summary>
    private ValueTask OnMessageDropped(object? sender, NatsMessageDroppedEventArgs args)
    {
        logger.LogWarning(EventIds.MessageDropped,
                          "Message was dropped for client with id {ClientId} with message: {Message}",
                          applicationInstanceId, args.Message);

        // Besides the warning with the dropped message, the drop is forwarded to listeners as a
        // connection event with the current state.
        OnConnectionEvent(args, (NatsConnection)sender!, ConnectionEvent.MessageDropped);
        return ValueTask.CompletedTask;
    }

    private ValueTask OnConnectionOpened(object? sender, NatsEventArgs args)
    {
        OnConnectionEvent(args, (NatsConnection)sender!, ConnectionEvent.ConnectionEstablished);
        return ValueTask.CompletedTask;
    }

    private ValueTask OnConnectionDisconnected(object? sender, NatsEventArgs args)
    {
        OnConnectionEvent(args, (NatsConnection)sender!, ConnectionEvent.ConnectionDisconnected);
        return ValueTask.CompletedTask;
    }

    private ValueTask OnReconnectFailed(object? sender, NatsEventArgs args)
    {
        OnConnectionEvent(args, (NatsConnection)sender!, ConnectionEvent.ReconnectionFailed);
        return ValueTask.CompletedTask;
    }

    private ValueTask OnLameDuckMode(object? sender, NatsEventArgs args)
    {
        OnConnectionEvent(args, (NatsConnection)sender!, ConnectionEvent.LameDuckModeEntered);
        return ValueTask.CompletedTask;
    }


    private void OnConnectionEvent(NatsEventArgs? args, NatsConnection conn, ConnectionEvent connectionEvent,
                                   string? additionalInfoText = null)
    {
        // Null becomes empty text; any other value gets a leading space so it reads as a separate
        // clause, for example "x" becomes " x".
        additionalInfoText = additionalInfoText == null ? string.Empty : " " + additionalInfoText;

        logger.LogDebug(
            "Connection event {ConnectionEvent} for client with id '{ClientId}'.{AdditionalInfo} with message {Message}",
            connectionEvent, applicationInstanceId, additionalInfoText, args?.Message);

        // The state is read from the connection when the event is handled, not taken from the
        // event arguments.
        var connState = GetConnectionState(conn.ConnectionState);
        UpdateConnectionStateListeners(connState, connectionEvent, applicationInstanceId.InternalValue);
    }

    /// <summary>
    /// Any state other than the four mapped ones becomes Undefined.
    /// </summary>
    private static ConnectionState GetConnectionState(NatsConnectionState connState) => connState switch
    {
        NatsConnectionState.Open => ConnectionState.Connected,
        NatsConnectionState.Closed => ConnectionState.Closed,
        NatsConnectionState.Connecting => ConnectionState.Connecting,
        NatsConnectionState.Reconnecting => ConnectionState.Reconnecting,
        _ => ConnectionState.Undefined
    };

    private void UpdateConnectionStateListeners(ConnectionState connState, ConnectionEvent connectionEvent,
                                                string clientId)
    {
        // Count() enumerates the listener sequence an extra time, so it runs only when trace
        // logging is enabled.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace(
                "Invoking {ListenerNumber} connection event listeners with state {State}, {Event} for client with id '{Id}'",
                natsClientConnectionEventListeners.Count(), connState, connectionEvent, clientId);
        }

        // Listeners run synchronously and in order; an exception from one skips the rest and
        // propagates to the caller, such as ConnectToNatsBrokerAsync or the client's event
        // dispatch.
        foreach (var natsClientConnectionEventListener in natsClientConnectionEventListeners)
        {
            natsClientConnectionEventListener.OnConnectionEvent(connectionEvent, clientId, connState);
        }
    }

    #endregion
}
