/*
 * Wraps a NATS.Client connection as an IChannelConnection. It connects through a retry pipeline,
 * publishes messages, sends requests and checks their replies, and routes incoming messages on
 * each channel address to registered publish or request handlers. Each address gets one NATS
 * subscription, kept in a semaphore-guarded dictionary; handlers are added to and removed from
 * that subscription's registry, and the subscription is disposed when its last handler goes.
 * Connection events raised through the NATS options are logged and passed on to listeners. A
 * certificate raised by the options provider is stored and swapped into the options during the
 * next reconnect delay. ConnectAsync must succeed before any subscribe, publish or request call,
 * and DisposeAsync drains the connection before disposing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.Logging;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Status;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Microsoft.Extensions.Logging;
using NATS.Client;
using IMessageHandlerService = Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions.IMessageHandlerService;
using NatsConnectionSubscription = Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions.NatsConnectionSubscription;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection;

/// <summary>
/// Owns the NATS connection it creates and disposes it in DisposeAsync; after that, ConnectAsync
/// and the subscribe, publish and request calls throw ObjectDisposedException, because each of them
/// checks the disposed flag first.
/// </summary>
internal sealed class NatsChannelConnection : IChannelConnection, IAsyncDisposable
{
    /// <summary>
    /// GetClientId substitutes this value when the options name is null, empty or whitespace, so
    /// listeners and logs get a non-blank client id.
    /// </summary>
    public const string UnknownClientName = "Unknown";

    // The maximum retry delay for creating a connection.
    private const int MaxCreateConnectionRetryDelayInSeconds = 2 * 60;

    // The jitter to add for creating a connection.
    private const int CreateConnectionDelayJitterInMilliseconds = 1000;

    // The default connection drain timeout
    private const int DefaultConnectionDrainTimeoutInSeconds = 30;

    /// <summary>
    /// Shared read-only empty result for addresses without parameters, so no dictionary is
    /// allocated for them.
    /// </summary>
    private static readonly IDictionary<string, string> EmptyChannelParameters =
        new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

    /// <summary>
    /// Shared by all instances and only used to draw reconnect jitter; Random.Next(1000) gives 0 to
    /// 999 ms.
    /// </summary>
    private static readonly Random Random = new();

    /// <summary>
    /// Null until ConnectToNatsBrokerAsync succeeds; ConnectAsync returns early once it is set, and
    /// the subscribe, publish and request calls throw NatsChannelConnectionException while it is
    /// null.
    /// </summary>
    private IConnection? connection;

    private readonly ApplicationInstanceId applicationInstanceId;

    private readonly IResiliencePipelineFactory resiliencePipelineFactory;

    private readonly IEnumerable<INatsClientConnectionEventListener> natsClientConnectionEventListeners;

    private readonly IConnectionFactory natsClientConnectionFactory;

    private readonly IMessageTypeAttributeService messageTypeAttributeService;

    private readonly IConnectionOptionsProvider connectionOptionsProvider;

    private readonly IMessageHeaderFactory messageHeaderFactory;

    private readonly IMessageHandlerService messageHandlerService;

    private readonly IConnectionDrainer connectionDrainer;

    private readonly ILogger<NatsChannelConnection> logger;

    private readonly ILoggerFactory loggerFactory;

    private readonly INatsMessageValidator natsMessageValidator;

    private readonly IMessageFactory messageFactory;

    /// <summary>
    /// Guards both newClientCertificate and the GetOptionsAsync call, so clearing the pending
    /// certificate after options are fetched can't interleave with a new certificate being set or
    /// taken.
    /// </summary>
    private readonly SemaphoreSlim certificateToReplaceSemaphore = new(1, 1);

    /// <summary>
    /// Pending certificate set by OnNewClientCertificate. GetAndResetNewCertificate takes and
    /// clears it during a reconnect delay, and GetOptionsAsync clears it after fetching options.
    /// </summary>
    private X509Certificate2? newClientCertificate;

    /// <summary>
    /// Serializes every access to activeSubscriptions, including the awaited creation of a
    /// subscription, so two subscribers for one address share a single NATS subscription.
    /// </summary>
    private readonly SemaphoreSlim activeSubscriptionsSemaphore = new(1, 1);

    /// <summary>
    /// Maps each channel address to its one NATS subscription. An entry is added on the first
    /// subscribe and removed when its last handler is unregistered.
    /// </summary>
    private readonly IDictionary<ChannelAddress, NatsConnectionSubscription> activeSubscriptions = new Dictionary<ChannelAddress, NatsConnectionSubscription>();

    /// <summary>
    /// Set in the outer finally of DisposeAsync, so it becomes true even when draining throws; a
    /// second DisposeAsync call then returns at once.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// How long DisposeAsync lets the drainer run. It is 30 seconds unless it is changed after
    /// construction.
    /// </summary>
    public TimeSpan ConnectionDrainTimeoutTimeSpan { get; set; }

    /// <summary>
    /// DisposeAsync cancels this, which cuts short a reconnect delay that is sleeping and makes
    /// later delays return at once.
    /// </summary>
    private readonly CancellationTokenSource reconnectWaitCancellationTokenSource = new();

    /// <summary>
    /// Hooks the options provider's NewClientCertificate event, and DisposeAsync unhooks it. The
    /// drainer is built from the instance id through the given factory, and a NATS
    /// ConnectionFactory is created when none is passed in.
    /// </summary>
    public NatsChannelConnection(ApplicationInstanceId applicationInstanceId,
                                 ILogger<NatsChannelConnection> logger,
                                 ILoggerFactory loggerFactory,
                                 IResiliencePipelineFactory resiliencePipelineFactory,
                                 IEnumerable<INatsClientConnectionEventListener> natsClientConnectionEventListeners,
                                 IMessageTypeAttributeService messageTypeAttributeService,
                                 IConnectionOptionsProvider connectionOptionsProvider,
                                 IMessageHeaderFactory messageHeaderFactory,
                                 IMessageHandlerService messageHandlerService,
                                 INatsMessageValidator natsMessageValidator,
                                 IMessageFactory messageFactory,
                                 Func<ApplicationInstanceId, IConnectionDrainer> connectionDrainerFactoryFunc,
                                 IConnectionFactory? natsClientConnectionFactory = null)
    {
        this.applicationInstanceId = applicationInstanceId;
        this.logger = logger;
        this.loggerFactory = loggerFactory;
        this.resiliencePipelineFactory = resiliencePipelineFactory;
        this.natsClientConnectionEventListeners = natsClientConnectionEventListeners;
        this.messageTypeAttributeService = messageTypeAttributeService;
        this.connectionOptionsProvider = connectionOptionsProvider;
        this.messageHeaderFactory = messageHeaderFactory;
        this.messageHandlerService = messageHandlerService;
        this.natsMessageValidator = natsMessageValidator;
        this.messageFactory = messageFactory;

        // This factory makes only sense as a strategy for providing this factory as an instance
        this.natsClientConnectionFactory = natsClientConnectionFactory ?? new ConnectionFactory();

        connectionDrainer = connectionDrainerFactoryFunc.Invoke(applicationInstanceId);

        connectionOptionsProvider.NewClientCertificate += OnNewClientCertificate;

        ConnectionDrainTimeoutTimeSpan = TimeSpan.FromSeconds(DefaultConnectionDrainTimeoutInSeconds);
    }

    /// <summary>
    /// Runs ConnectToNatsBrokerAsync inside the start-connection resilience pipeline, so failed
    /// attempts are retried as that pipeline allows. A call made after a connection exists only
    /// logs and returns.
    /// </summary>
    public async Task ConnectAsync(CancellationToken ct)
    {
        ThrowIfDisposed();

        if (connection is not null)
        {
            logger.LogDebug("Nats client with id '{Id}' tried connecting but the connection was already initialized.", applicationInstanceId);
            return;
        }

        var pipeline = resiliencePipelineFactory.GetPipelineForStartConnection(logger, applicationInstanceId);

        try
        {
            await pipeline.ExecuteAsync(async cancellationToken =>
            {
                await ConnectToNatsBrokerAsync(ct);
            }, ct);
        }
        catch (Exception caughtException)
        {
            // When ct is cancelled this throws OperationCanceledException; otherwise it rethrows
            // the caught exception with its original stack trace.
            HandlePipelineException("Creating a connection", caughtException, ct);
            throw;
        }
    }

    /// <summary>
    /// Drains first, so buffered publishes and in-flight handlers can finish within
    /// ConnectionDrainTimeoutTimeSpan. The inner finally then unhooks the certificate event,
    /// cancels reconnect waits and disposes the connection even if draining throws.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (disposed)
        {
            return;
        }

        try
        {
            try
            {
                // Drain server connection to ensure all buffered messages are published and handled before closing the connection.
                await connectionDrainer.DrainAsync(connection, ConnectionDrainTimeoutTimeSpan);
            }
            finally
            {
                connectionOptionsProvider.NewClientCertificate -= OnNewClientCertificate;

                // Cancelled before the connection is disposed, so a reconnect thread blocked in
                // SleepWithBackoffReconnectDelay returns right away instead of holding up
                // shutdown.
                reconnectWaitCancellationTokenSource.Cancel();

                if (connection != null)
                {
                    connection.Dispose();
                    // Detaches this instance's handlers from the options object, so the options no
                    // longer reference this instance.
                    RemoveOptionsEventHandlers(connection.Opts);
                }
            }
        }
        finally
        {
            disposed = true;
        }
    }

    /// <summary>
    /// Registers a handler for TRequest that turns request bytes into reply bytes on the address's
    /// shared subscription, creating that subscription on first use. Subscription errors go to
    /// errorHandler.
    /// </summary>
    async Task IChannelConnection.SubscribeAsync<TChannel, TRequest, TReply>(ChannelAddress channelAddress, Func<byte[], CancellationToken, Task<byte[]>> handler, INotifySubscriptionError<TChannel> errorHandler, CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        // Get or create the nats connection subscription for this channel address
        var natsConnectionSubscription = await GetNatsConnectionSubscriptionAsync(channelAddress, ct);

        // Create the request message handler
        var messageType = typeof(TRequest);
        var replyType = typeof(TReply);
        var requestMessageHandler = new RequestMessageHandler(messageType, replyType, handler, errorHandler.OnSubscriptionError);

        // Add the request message handler to the message handler registry
        messageHandlerService.AddRequestMessageHandler(channelAddress, natsConnectionSubscription.HandlerRegistry, requestMessageHandler);
    }

    /// <summary>
    /// The true flag tells the handler service to remove a request/reply handler keyed by TRequest,
    /// not a publish handler.
    /// </summary>
    async Task IChannelConnection.UnsubscribeAsync<TChannel, TRequest, TReply>(ChannelAddress channelAddress, CancellationToken ct)
    {
        await UnregisterHandlerAsync(channelAddress, typeof(TRequest), true, ct);
    }

    /// <summary>
    /// Registers a one-way handler for TMessage on the address's shared subscription, creating that
    /// subscription on first use. Subscription errors go to errorHandler.
    /// </summary>
    async Task IChannelConnection.SubscribeAsync<TChannel, TMessage>(ChannelAddress channelAddress, Func<byte[], CancellationToken, Task> handler, INotifySubscriptionError<TChannel> errorHandler, CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        // Get or create the nats connection subscription for this channel address
        var natsConnectionSubscription = await GetNatsConnectionSubscriptionAsync(channelAddress, ct);

        // Create the publish message handler
        var messageType = typeof(TMessage);
        var publishMessageHandler = new PublishMessageHandler(messageType, handler, errorHandler.OnSubscriptionError);

        // Add the publish message handler to the message handler registry
        messageHandlerService.AddPublishMessageHandler(channelAddress, natsConnectionSubscription.HandlerRegistry, publishMessageHandler);
    }

    /// <summary>
    /// The false flag selects the publish handler keyed by TMessage for removal.
    /// </summary>
    async Task IChannelConnection.UnsubscribeAsync<TChannel, TMessage>(ChannelAddress channelAddress, CancellationToken ct)
    {
        await UnregisterHandlerAsync(channelAddress, typeof(TMessage), false, ct);
    }

    /// <summary>
    /// Builds the message with the version and id values of TMessage, then publishes it inside the
    /// send-message pipeline so failures can be retried. The trace log runs only after a publish
    /// succeeds.
    /// </summary>
    async Task IChannelConnection.PublishAsync<TMessage>(ChannelAddress channelAddress, byte[] messageBytes, CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        // Create the NATS publish message object
        var publishMessage = CreateMessage<TMessage>(channelAddress, messageBytes);

        var pipeline = resiliencePipelineFactory.GetPipelineForSendMessage(logger, applicationInstanceId);
        var messageTypeName = typeof(TMessage).Name;

        // Execute the resilience generation pipeline, retrial happens when connection is unavailable (SocketException)
        // Also retrial for other types of exceptions than the default like NatsException.
        try
        {
            // Publish is synchronous, so the delegate returns an already completed ValueTask to
            // match the pipeline's shape.
            await pipeline.ExecuteAsync(cancellationToken =>
            {
                // Fake the return type to be ValueTask.
                connection!.Publish(publishMessage);
                return ValueTask.CompletedTask;
            }, ct);
        }
        catch (Exception caughtException)
        {
            HandlePipelineException($"Publishing a message of type {messageTypeName} on address {channelAddress}", caughtException, ct);
            throw;
        }

        // The check skips turning headers and payload into text when trace output would be dropped
        // anyway.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Nats client with id '{Id}' published a message of type {Type} on address '{Address}'." +
                            "Headers: '{Headers}'. Data: '{Data}'.",
                            applicationInstanceId, messageTypeName, channelAddress,
                            messageHeaderFactory.ConvertHeadersToText(publishMessage.Header),
                            DefaultObjectByteConverter.ToText(publishMessage.Data));
        }
    }

    /// <summary>
    /// Sends the request and awaits the reply inside the send-message pipeline, then logs, checks
    /// the reply headers against the request and TReply, and rejects a non-zero status code. Only
    /// after all of these passes does it return the reply payload.
    /// </summary>
    async Task<byte[]> IChannelConnection.RequestAsync<TRequest, TReply>(
        ChannelAddress channelAddress,
        byte[] requestAsBytes,
        CancellationToken ct)
    {
        ThrowIfDisposed();
        ThrowIfConnectionIsNotInitialized();

        var pipeline = resiliencePipelineFactory.GetPipelineForSendMessage(logger, applicationInstanceId);
        var requestTypeName = typeof(TRequest).Name;
        var replyTypeName = typeof(TReply).Name;

        var requestMessage = CreateMessage<TRequest>(channelAddress, requestAsBytes);

        // Execute the resilience generation pipeline, retrial happens when connection is unavailable (SocketException)
        // Also retrial for other types of exceptions than the default like NatsException.
        NATS.Client.Msg replyMsg;

        try
        {
            replyMsg = await pipeline.ExecuteAsync(async cancellationToken =>
            {
                // Runs inside the delegate, so each retry resolves the parameters again, such as
                // the id of the server the connection is on at that attempt.
                SetSubjectWithInjectedChannelAddress(channelAddress, requestMessage);
                // The pipeline's token is passed rather than ct, so cancellation applied by the
                // pipeline reaches the pending request.
                return await connection!.RequestAsync(requestMessage, cancellationToken);
            }, ct);
        }
        catch (Exception caughtException)
        {
            HandlePipelineException($"Sending request message of type {requestTypeName} and " +
                                    $"receiving reply of type {replyTypeName} on address {channelAddress}",
                                    caughtException, ct);
            throw;
        }

        // Trace log only for the original requestMessage/request minus "HeaderReply".
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Nats client with id '{Id}' published a request message of type {RequestType} and received a reply message of type {ReplyType} on address '{Address}'. " +
                            "Headers: '{Headers}'. Data: '{Data}'.",
                            applicationInstanceId, requestTypeName, replyTypeName, channelAddress,
                            messageHeaderFactory.ConvertHeadersToText(requestMessage?.Header),
                            DefaultObjectByteConverter.ToText(requestMessage?.Data));
        }

        // Validate the reply messages headers for expected values.
        try
        {
            // Invalid headers are logged as a warning and rethrown, so the caller never gets a
            // reply whose headers failed this check.
            natsMessageValidator.ValidateReplyMessageHeaders(requestMessage, replyMsg, typeof(TReply));
        }
        catch (InvalidMessageHeadersException invalidMessageHeadersException)
        {
            logger.LogWarning(invalidMessageHeadersException, "Nats client with id '{Id}' published a request message of type {RequestType} " +
                              "and received a reply message of type {ReplyType} with invalid headers on address '{Address}'.",
                              applicationInstanceId, requestTypeName, replyTypeName, channelAddress);
            throw;
        }

        // Check if the payload is still valid (status code 0), otherwise throw an exception
        CheckForInvalidPayloadStatusCode(replyMsg);

        return replyMsg.Data;
    }

    /// <summary>
    /// Replaces the subject only for addresses with parameters; an address without them keeps the
    /// subject the message was created with.
    /// </summary>
    private void SetSubjectWithInjectedChannelAddress(ChannelAddress channelAddress, Msg requestMessage)
    {
        // If the channel adress has no parameters to inject, ignore
        if (!channelAddress.HasParameters)
        {
            return;
        }

        var parameterValues = GetPredefinedChannelAddressParameterValues(channelAddress);
        var addressToPublishForMessageTo = ChannelAddressUtils.InjectParameters(channelAddress, parameterValues);

        requestMessage.Subject = addressToPublishForMessageTo;
    }

    /// <summary>
    /// Only nats-server-id is filled in, so any other parameter key of the address gets no value
    /// here.
    /// </summary>
    private IDictionary<string, string> GetPredefinedChannelAddressParameterValues(ChannelAddress channelAddress)
    {
        // Return empty dictionary for non-parameter channel addresses
        if (!channelAddress.HasParameters)
        {
            return EmptyChannelParameters;
        }

        var channelAddressParameters = new Dictionary<string, string>();

        AddNatsServerIdAddressParameter(channelAddress, channelAddressParameters);

        return channelAddressParameters;
    }

    private void AddNatsServerIdAddressParameter(ChannelAddress channelAddress, IDictionary<string, string> channelAddressParameters)
    {
        // Only add the nats-server-id when it is present in the channel address
        if (!channelAddress.ParameterKeys.Contains("nats-server-id"))
        {
            return;
        }

        // Reads the id from the server the connection currently reports. When none is available
        // the attempt fails with NATSConnectionException inside the request pipeline.
        var serverId = connection!.ServerInfo?.ServerId ?? throw new NATSConnectionException("Could not retrieve NATS server id");
        channelAddressParameters["nats-server-id"] = serverId;
    }

    /// <summary>
    /// Reads the message version, message id and header version from TMessage's type and passes
    /// them, with the instance id and payload, to the message factory.
    /// </summary>
    private Msg CreateMessage<TMessage>(ChannelAddress channelAddress, byte[] messageData)
    {
        var messageVersion = messageTypeAttributeService.GetMessageVersion<TMessage>();
        var messageId = messageTypeAttributeService.GetMessageId<TMessage>();
        var headerVersion = messageTypeAttributeService.GetHeaderVersion<TMessage>();
        return messageFactory.CreateMessage(applicationInstanceId, channelAddress, messageData, messageVersion, messageId, headerVersion);
    }

    /// <summary>
    /// Throws only when the status-code header is present, parses as an invariant-culture integer
    /// and is not 0. A missing or non-numeric header passes. For example, a value of "3" with no
    /// status-message header throws with status 3 and the text "unknown status message".
    /// </summary>
    private void CheckForInvalidPayloadStatusCode(NATS.Client.Msg replyMsg)
    {
        if (messageHeaderFactory.TryGetValue(replyMsg, MessageHeaderFactory.StatusCodeHeaderKey, out var statusCodeAsString) &&
            int.TryParse(statusCodeAsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusCodeAsInt) &&
            statusCodeAsInt != 0)
        {
            if (!messageHeaderFactory.TryGetValue(replyMsg, MessageHeaderFactory.StatusMessageHeaderKey, out var statusMessage))
            {
                statusMessage = "unknown status message";
            }

            throw new InvalidReplyPayloadException((HeaderReplyStatusCode)statusCodeAsInt, "Reply has invalid payload with status message: " + statusMessage);
        }
    }

    /// <summary>
    /// Returns the existing subscription for the address or creates and stores one. If creation
    /// throws, nothing is stored and the finally still releases the semaphore. Creation runs the
    /// subscribe pipeline while the semaphore is held, so callers for any other address wait too.
    /// </summary>
    private async Task<NatsConnectionSubscription> GetNatsConnectionSubscriptionAsync(ChannelAddress channelAddress, CancellationToken ct)
    {
        await activeSubscriptionsSemaphore.WaitAsync(ct);

        try
        {
            // Lookup the nats connection subscription for the channel address
            if (activeSubscriptions.TryGetValue(channelAddress, out var natsConnectionSubscription))
            {
                return natsConnectionSubscription;
            }

            // If none exists yet, create it and return.
            natsConnectionSubscription = await CreateNatsConnectionSubscriptionAsync(channelAddress, ct);
            activeSubscriptions.Add(channelAddress, natsConnectionSubscription);
            return natsConnectionSubscription;
        }
        finally
        {
            activeSubscriptionsSemaphore.Release();
        }
    }

    /// <summary>
    /// An address with no stored subscription is logged and raises SubscriptionException. Otherwise
    /// the handler is removed, and on LastRemoved the entry is dropped before the subscription is
    /// disposed, so a later subscriber for that address creates a fresh one.
    /// </summary>
    private async Task UnregisterHandlerAsync(ChannelAddress channelAddress, Type messageType, bool isRequestReply, CancellationToken ct)
    {
        // Get the existing nats connection subscription for the channel address
        await activeSubscriptionsSemaphore.WaitAsync(ct);
        try
        {
            if (!activeSubscriptions.TryGetValue(channelAddress, out var natsConnectionSubscription))
            {
                var messageTypeInfo = messageTypeAttributeService.GetMessageTypeInfo(messageType);
                logger.LogWarning("Failed unsubscribing for messages with {MessageTypeInfo} for address {Address}, no NATS subscription found.", messageTypeInfo, channelAddress);
                throw new SubscriptionException(
                    $"Failed unsubscribing for message with {messageTypeInfo} " +
                    $"for address {channelAddress}, no NATS subscription found");
            }

            // Remove the related message handler from the message handler registry
            var removeHandlerResult = messageHandlerService.RemoveHandler(channelAddress, natsConnectionSubscription.HandlerRegistry, messageType, isRequestReply);

            // If the last handler of the subscription is removed, dispose the nats connection subscription and forget it.
            if (removeHandlerResult == RemoveHandlerResult.LastRemoved)
            {
                logger.LogDebug("Removed last handler for subscription for address {Address}, disposing subscription", channelAddress);
                activeSubscriptions.Remove(channelAddress);
                natsConnectionSubscription.Dispose();
            }
        }
        finally
        {
            activeSubscriptionsSemaphore.Release();
        }
    }

    /// <summary>
    /// Creates the NATS async subscription on the address's internal value inside the
    /// start-subscription pipeline. Every message is dispatched to the registry created here, which
    /// the returned wrapper exposes, so handlers added later through HandlerRegistry receive
    /// messages on this subscription.
    /// </summary>
    private async Task<NatsConnectionSubscription> CreateNatsConnectionSubscriptionAsync(ChannelAddress channelAddress, CancellationToken ct)
    {
        // Create the message handler registry that contains the request/publish message handlers
        var messageHandlerRegistry = new MessageHandlerRegistry();

        var pipeline = resiliencePipelineFactory.GetPipelineForStartSubscription(logger, applicationInstanceId);
        IAsyncSubscription asyncSubscription;

        try
        {
            asyncSubscription = await pipeline.ExecuteAsync(_ =>
            {
                // Create the nats async subscription
                var natsAsyncSubscription = connection!.SubscribeAsync(channelAddress.InternalValue, async (_, args) =>
                {
                    try
                    {
                        // The subscribe call's token covers only subscribing, so later messages are
                        // handled without it.
                        await TryHandleMessageAsync(channelAddress, args.Message, messageHandlerRegistry, CancellationToken.None);
                    }
                    catch (Exception caughtException)
                    {
                        // Last guard, so no exception escapes the NATS message callback.
                        logger.LogError(caughtException, "Unexpected exception from async handler");
                    }
                });

                // SubscribeAsync returns synchronously, so its result is wrapped in a completed
                // ValueTask to fit the pipeline's delegate.
                return new ValueTask<IAsyncSubscription>(natsAsyncSubscription);
            }, ct);
        }
        catch (Exception caughtException)
        {
            HandlePipelineException($"Creating a subscription for address {channelAddress}", caughtException, ct);
            throw;
        }

        // Finally, wrap the nats async subscription in a nats connection subscription
        return new NatsConnectionSubscription(loggerFactory.CreateLogger<NatsConnectionSubscription>(), channelAddress, asyncSubscription, messageHandlerRegistry);
    }

    /// <summary>
    /// Passes the message to the handler service and catches any failure, so the caller always
    /// completes normally. Cancellation is logged at debug level, and any other exception is logged
    /// as a warning with the SubscriptionMessageHandlingFailed event id.
    /// </summary>
    internal async Task TryHandleMessageAsync(ChannelAddress channelAddress, Msg receivedMessage, MessageHandlerRegistry messageHandlerRegistry, CancellationToken ct)
    {
        try
        {
            await messageHandlerService.HandleMessageAsync(applicationInstanceId, channelAddress, receivedMessage, messageHandlerRegistry, ct);
        }
        catch (OperationCanceledException ex)
        {
            logger.LogDebug(ex, "Handling a message for Nats client with id '{Id}' for address {Address} was canceled.", applicationInstanceId, channelAddress);
        }
        catch (Exception ex)
        {
            logger.LogWarning(EventIds.SubscriptionMessageHandlingFailed, ex, "Failed handling a message for Nats client with id '{Id}' for address {Address}.", applicationInstanceId, channelAddress);
        }
    }

    /// <summary>
    /// Fetches fresh options, attaches this instance's handlers, then creates the connection. On
    /// failure the handlers are detached again, so a retry that gets the same options object
    /// doesn't attach them twice. On success the listeners receive ConnectionEstablished with the
    /// new connection's state and name.
    /// </summary>
    private async Task ConnectToNatsBrokerAsync(CancellationToken ct)
    {
        var options = await GetOptionsAsync(ct);

        AddOptionsEventHandlers(options);

        try
        {
            // With reconnectOnConnect false the call connects once, synchronously, so connection failures
            // throw here and reach the retry pipeline.
            connection = natsClientConnectionFactory.CreateConnection(options, reconnectOnConnect: false);

            logger.LogDebug("Created connection for nats client with id '{Id}' to server '{ServerUrl}'.", applicationInstanceId, options.Url);
        }
        catch (Exception)
        {
            RemoveOptionsEventHandlers(options);

            // Rethrow to let the retry logic handle the exception.
            throw;
        }

        UpdateConnectionStateListeners(connection.State, ConnectionEvent.ConnectionEstablished, connection.Opts.Name);
    }

    private async Task<Options> GetOptionsAsync(CancellationToken ct)
    {
        Options options;

        // Only one thread may get options or replacing them in the same time,
        // otherwise two different client certificates might be used by a connection that is replacing its client certificate.
        await certificateToReplaceSemaphore.WaitAsync(ct);

        try
        {
            // Holding the semaphore across this await means a certificate raised while options are
            // built is set only after the clear below has run.
            options = await connectionOptionsProvider.GetOptionsAsync(applicationInstanceId, ct);

            // Finally, reset the current new client certificate to indicate that it was already processed.
            newClientCertificate = null;
        }
        finally
        {
            certificateToReplaceSemaphore.Release();
        }

        return options;
    }

    /// <summary>
    /// Guards every operation that dereferences connection with the null-forgiving operator.
    /// </summary>
    private void ThrowIfConnectionIsNotInitialized()
    {
        if (connection == null)
        {
            throw new NatsChannelConnectionException("Nats connection is not initialized.");
        }
    }
    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(nameof(NatsChannelConnection), $"Object related to client with id '{applicationInstanceId}' is disposed.");
        }
    }

    /// <summary>
    /// Logs at debug level, then always throws. If ct is cancelled, it throws
    /// OperationCanceledException even when the failure had another cause; otherwise it rethrows
    /// the original exception through ExceptionDispatchInfo, which keeps its stack trace.
    /// </summary>
    private void HandlePipelineException(string connectionOperationText, Exception exception, CancellationToken ct)
    {
        logger.LogDebug(exception,
                        "{ConnectionOperation} failed for async api client {Name}. Cancellation requested: {IsCancellationRequested}", connectionOperationText, applicationInstanceId, ct.IsCancellationRequested);

        // Throw an exception to indicate that the operation was canceled,
        // or rethrow the exception if retry is exhausted or the exception type is not handled.
        ct.ThrowIfCancellationRequested();
        ExceptionDispatchInfo.Capture(exception).Throw();
    }

    #region Options event handlers

    // Due to bug, see https://github.com/nats-io/nats.net/issues/433
    // We need to add a custom reconnect wait handler, and we need to keep track of references to connection/options/event handlers
    private void AddOptionsEventHandlers(Options options)
    {
        // Every handler attached here has a matching removal in RemoveOptionsEventHandlers, so a
        // new handler has to be added in both places.
        logger.LogTrace("Adding options event handlers for client with id '{Id}'.", applicationInstanceId);

        // Event handler with a customized "backoff with jitter" implementation
        options.ReconnectDelayHandler += SleepWithBackoffReconnectDelay;

        // Add event handler for general async errors
        options.AsyncErrorEventHandler += OnAsyncError;

        // Event handler for when the connection is closed (due to a developer-initiated action)
        options.ClosedEventHandler += OnConnectionClosed;

        // Event handler for when the connection is disconnected
        options.DisconnectedEventHandler += OnConnectionDisconnected;

        // Event handler for when the connection is reconnected
        options.ReconnectedEventHandler += OnConnectionReconnected;

        // Event handler for when a new server is discovered
        options.ServerDiscoveredEventHandler += OnServerDiscovered;

        // Event handler for when the server enters lame duck mode
        options.LameDuckModeEventHandler += OnLameDuckMode;

        // Event handler for when the connection enters a heartbeat alarm
        options.HeartbeatAlarmEventHandler += OnHeartbeatAlarm;

        // Event handler for when the connecion receives an unhandled status notification event
        options.UnhandledStatusEventHandler += OnUnhandledStatusEvent;

        // Event handler for when the connecion has processed a flow control
        options.FlowControlProcessedEventHandler += OnFlowControlProcessedEvent;
    }

    /// <summary>
    /// Mirrors AddOptionsEventHandlers; a handler missing from this list would stay attached to the
    /// options object after disposal or a failed connect.
    /// </summary>
    private void RemoveOptionsEventHandlers(Options options)
    {
        logger.LogTrace("Removing options event handlers for client with id '{Id}'", applicationInstanceId);
        options.ReconnectDelayHandler -= SleepWithBackoffReconnectDelay;
        options.AsyncErrorEventHandler -= OnAsyncError;
        options.ClosedEventHandler -= OnConnectionClosed;
        options.DisconnectedEventHandler -= OnConnectionDisconnected;
        options.ReconnectedEventHandler -= OnConnectionReconnected;
        options.ServerDiscoveredEventHandler -= OnServerDiscovered;
        options.LameDuckModeEventHandler -= OnLameDuckMode;
        options.HeartbeatAlarmEventHandler -= OnHeartbeatAlarm;
        options.UnhandledStatusEventHandler -= OnUnhandledStatusEvent;
        options.FlowControlProcessedEventHandler -= OnFlowControlProcessedEvent;
    }

    // Reconnects can happen immediately, but also with a timeout as specified via ReconnectWait.
    // This logic takes the ReconnectWait as a minimum, and adds on a exponential backoff plus jitter.
    // We need to use this to prevent all consumers from reconnecting at same time - especially after communication errors in a cluster.
    private void SleepWithBackoffReconnectDelay(object? sender, ReconnectDelayEventArgs args)
    {
        // The sender is the reconnecting connection, and its options supply the client name and
        // receive any new certificate.
        var iConnection = (IConnection)sender!;

        // Used only in log text, as one more than the reported Attempts.
        var attemptsCount = args.Attempts + 1;
        var clientId = iConnection.Opts.Name;

        // If reconnection cancellation is requested, skip delaying and continue
        var reconnectWaitCancellationToken = reconnectWaitCancellationTokenSource.Token;
        if (reconnectWaitCancellationToken.IsCancellationRequested)
        {
            logger.LogDebug("{Attempt}. attempt delaying reconnect was canceled for client with id '{ClientId}'.", attemptsCount, clientId);
            return;
        }

        // Two seconds per prior attempt, capped at 120 seconds, plus 0 to 999 ms of jitter. For
        // example, Attempts 3 gives 6 seconds plus jitter, and Attempts 70 gives 120 seconds plus
        // jitter.
        var delayTime = TimeSpan.FromSeconds(Math.Min(args.Attempts * 2, MaxCreateConnectionRetryDelayInSeconds));

        var delayJitter = TimeSpan.FromMilliseconds(Random.Next(CreateConnectionDelayJitterInMilliseconds));
        delayTime = delayTime.Add(delayJitter);

        // This is just to ensure that the connection is properly disposed if the consumer is disconnected while reconnecting
        try
        {
            // Blocks the calling thread, since this is a void event handler. The token ends both
            // the delay and the wait once DisposeAsync cancels the source, and the catch then
            // returns without the certificate check.
            Task.Delay(delayTime, reconnectWaitCancellationToken).Wait(reconnectWaitCancellationToken);
        }
        catch
        {
            // Exceptions expected: AggregateException, OperationCanceledException, TaskCanceledException
            logger.LogDebug("{Attempt}. attempt delaying reconnect with delay {Delay} was canceled for client with id '{ClientId}'.", attemptsCount, delayTime.TotalSeconds, clientId);

            return;
        }

        logger.LogDebug("{Attempt}. reconnect attempt for client with id '{ClientId}' after waiting for {Delay} seconds. Last error was '{LastError}'",
                        attemptsCount, clientId, delayTime.TotalSeconds, iConnection.LastError);

        // Swapping here, after the wait, means the reconnect attempt that follows uses options
        // that hold any new certificate.
        CheckIfClientCertificateNeedsReplacement(iConnection.Opts);
    }

    /// <summary>
    /// Takes and clears the pending certificate in one locked step, so each certificate is applied
    /// at most once; when none is pending it only logs.
    /// </summary>
    private void CheckIfClientCertificateNeedsReplacement(Options options)
    {
        logger.LogTrace("Checking for new client certificate for client with id '{ClientId}' ...", options.Name);

        var newCertificateForConnection = GetAndResetNewCertificate();
        if (newCertificateForConnection == null)
        {
            logger.LogTrace("No new client certificate to replace for client with id '{ClientId}'", options.Name);
            return;
        }

        ReplaceClientCertificate(options, newCertificateForConnection);
    }

    /// <summary>
    /// Existing certificates are cleared before the new one is added, so the old certificate isn't
    /// left in the options alongside it.
    /// </summary>
    private void ReplaceClientCertificate(Options options, X509Certificate2 newCertificate)
    {
        options.ClearCertificates();
        options.AddCertificate(newCertificate);

        logger.LogInformation("Replaced existing client cert with certificate with thumbprint '{Thumbprint}' for client with id '{ClientId}'", newCertificate.Thumbprint, options.Name);
    }

    private void OnAsyncError(object? sender, ErrEventArgs args)
    {
        // Only logs. The client name comes from the subscription's connection when there is one,
        // otherwise from the args' own connection.
        logger.LogWarning(EventIds.AsyncConnectionError, "Async error: {Error} for client {ClientName} on subject {Subject}", args?.Error, args?.Subscription?.Connection?.Opts.Name ?? args?.Conn?.Opts.Name, args?.Subscription?.Subject);
    }

    private void OnConnectionClosed(object? sender, ConnEventArgs args)
    {
        OnConnectionEvent(args, ConnectionEvent.ConnectionClosed);
    }

    private void OnConnectionDisconnected(object? sender, ConnEventArgs args)
    {
        OnConnectionEvent(args, ConnectionEvent.ConnectionDisconnected);
    }

    private void OnConnectionReconnected(object? sender, ConnEventArgs args)
    {
        OnConnectionEvent(args, ConnectionEvent.ConnectionReconnected);
    }

    private void OnServerDiscovered(object? sender, ConnEventArgs args)
    {
        // Adds the discovered host to the log text.
        OnConnectionEvent(args, ConnectionEvent.ServerDiscovered, "Server " + args?.Conn?.ServerInfo.Host + " discovered.");
    }

    private void OnLameDuckMode(object? sender, ConnEventArgs args)
    {
        OnConnectionEvent(args, ConnectionEvent.LameDuckModeEntered);
    }

    /// <summary>
    /// Shared path for connection events: it resolves a non-blank client id, logs any error carried
    /// by args, and forwards the event and the connection's state to the listeners.
    /// </summary>
    private void OnConnectionEvent(ConnEventArgs args, ConnectionEvent connectionEvent, string? additionalInfoText = null)
    {
        var clientId = GetClientId(args);
        additionalInfoText = additionalInfoText == null ? string.Empty : " " + additionalInfoText;

        logger.LogDebug(args?.Error, "Connection event {ConnectionEvent} for client with id '{ClientId}'.{AdditionalInfo}", connectionEvent, clientId, additionalInfoText);

        UpdateConnectionStateListeners(args?.Conn.State, connectionEvent, clientId);
    }

    /// <summary>
    /// Maps the NATS client's state onto this library's enum; null or any state not listed here
    /// becomes Undefined.
    /// </summary>
    private static ConnectionState GetConnectionState(ConnState? connState)
    {
        return connState switch
        {
            ConnState.DISCONNECTED => ConnectionState.Disconnected,
            ConnState.CONNECTED => ConnectionState.Connected,
            ConnState.CLOSED => ConnectionState.Closed,
            ConnState.CONNECTING => ConnectionState.Connecting,
            ConnState.RECONNECTING => ConnectionState.Reconnecting,
            ConnState.DRAINING_SUBS => ConnectionState.DrainingSubs,
            ConnState.DRAINING_PUBS => ConnectionState.DrainingPubs,
            _ => ConnectionState.Undefined
        };
    }

    private static string GetClientId(ConnEventArgs args)
    {
        var clientId = args?.Conn?.Opts.Name;
        if (string.IsNullOrWhiteSpace(clientId))
        {
            clientId = UnknownClientName;
        }

        return clientId;
    }

    /// <summary>
    /// The state is mapped at most once, on the first listener, so with no listeners no mapping
    /// happens. Each listener gets the same event, client id and state in enumeration order. A
    /// listener that throws stops the ones after it, and its exception reaches the caller.
    /// </summary>
    private void UpdateConnectionStateListeners(ConnState? connState, ConnectionEvent connectionEvent, string? clientId)
    {
        if (logger.IsEnabled(LogLevel.Trace))
        {
            logger.LogTrace("Invoking {ListenerNumber} connection event listeners with state {State}, {Event} for client with id '{Id}'",
                            natsClientConnectionEventListeners.Count(), connState, connectionEvent, clientId);
        }

        ConnectionState? resolvedConnectionState = null;

        foreach (var listener in natsClientConnectionEventListeners)
        {
            resolvedConnectionState ??= GetConnectionState(connState);

            listener.OnConnectionEvent(connectionEvent, clientId, resolvedConnectionState.Value);
        }
    }

    /// <summary>
    /// Only logs, at trace level.
    /// </summary>
    private void OnHeartbeatAlarm(object? sender, HeartbeatAlarmEventArgs args)
    {
        // Trace log since alarms are regularly sent according to config
        logger.LogTrace("Heartbeat alarm event for client with id '{ClientId}' on subject {Subject}", args?.Conn?.Opts.Name, args?.Sub?.Subject);
    }

    /// <summary>
    /// Only logs, at trace level, with the status and subject when present.
    /// </summary>
    private void OnUnhandledStatusEvent(object? sender, UnhandledStatusEventArgs args)
    {
        logger.LogTrace("Unhandled status event, status: {Status} for client with id '{ClientId}' on subject {Subject}", args?.Status, args?.Conn?.Opts.Name, args?.Sub?.Subject);
    }

    /// <summary>
    /// Only logs, at trace level.
    /// </summary>
    private void OnFlowControlProcessedEvent(object? sender, FlowControlProcessedEventArgs args)
    {
        logger.LogTrace("Flow control processed event, fcSubject: {FcSubject}, source: {Source}, for client {ClientName} on subject {Subject}", args?.FcSubject, args?.Source, args?.Conn?.Opts.Name, args?.Sub?.Subject);
    }

    #endregion

    /// <summary>
    /// The certificate is only stored here. SleepWithBackoffReconnectDelay applies it on a
    /// reconnect, and GetOptionsAsync discards it after fetching new options.
    /// </summary>
    private void OnNewClientCertificate(object? sender, NewCertificateEventArgs e)
    {
        var newCertificate = e.Certificate;

        logger.LogDebug("Setting new certificate with thumbprint {Thumbprint} for client with id {ClientId}", newCertificate.Thumbprint, applicationInstanceId);

        SetNewCertificate(newCertificate);
    }

    /// <summary>
    /// Uses the blocking Wait because it is called from the void reconnect handler.
    /// </summary>
    private X509Certificate2? GetAndResetNewCertificate()
    {
        certificateToReplaceSemaphore.Wait();

        var retrievedCertificate = newClientCertificate;
        newClientCertificate = null;

        certificateToReplaceSemaphore.Release();

        return retrievedCertificate;
    }

    /// <summary>
    /// A newer certificate overwrites one that is still pending, so only the latest is ever
    /// applied.
    /// </summary>
    private void SetNewCertificate(X509Certificate2 certificate)
    {
        certificateToReplaceSemaphore.Wait();

        newClientCertificate = certificate;

        certificateToReplaceSemaphore.Release();
    }
}
