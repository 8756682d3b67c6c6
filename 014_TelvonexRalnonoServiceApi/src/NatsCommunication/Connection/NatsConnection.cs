/*
 * Wraps an open NATS connection as an IChannelConnection. Subscriptions check each incoming
 * message's version header against the expected request type and pass the payload bytes to a
 * handler. Request/reply subscriptions then publish the handler's bytes back on the request's
 * reply subject. Outgoing publishes and requests are built by MessageFactory with headers taken
 * from the message type's version attribute, and request replies are checked by MessageValidator.
 * The constructor attaches reconnect-backoff and logging handlers to the Options object it
 * receives. Dispose and DrainAsync dispose the connection first and then detach those handlers.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using AsyncApi;
  using AsyncApi.Channel;
  using AsyncApi.Connection;
  using AsyncApi.Exceptions;
  using global::NATS.Client;
  using JetBrains.Annotations;
  using Microsoft.Extensions.Logging;
  using MessageHelpers;

  internal sealed class NatsConnection : IChannelConnection, IAsyncDisposable
  {
    /// <summary>
    /// Upper bound of the linear reconnect backoff; attempts at or beyond 60 all wait 120 seconds
    /// before jitter.
    /// </summary>
    private const int MaxCreateConnectionRetryDelayInSeconds = 120;
    /// <summary>
    /// Exclusive upper bound for the random extra wait, so each reconnect adds 0 to 999 ms.
    /// </summary>
    private const int CreateConnectionDelayJitterInMilliseconds = 1000;

    [NotNull]
    private readonly IConnection connection;

    [NotNull]
    private readonly Options options;

    [NotNull]
    private readonly ILogger logger;

    private readonly MessageValidator messageValidator;
    private readonly MessageFactory messageFactory;
    /// <summary>
    /// Its token is captured by every subscription callback and handed to the handlers.
    /// </summary>
    private readonly CancellationTokenSource cts = new CancellationTokenSource();

    public ApplicationInstanceId ApplicationInstanceId { get; }

    /// <summary>
    /// The Options instance is the one used to open the connection, so the handlers added here go
    /// onto that same object.
    /// </summary>
    public NatsConnection(
      ApplicationInstanceId applicationInstanceId,
      [NotNull] ILogger logger,
      [NotNull] IConnection connection,
      [NotNull] Options options)
    {
      ApplicationInstanceId = applicationInstanceId;
      this.logger = logger;
      this.connection = connection;
      this.options = options;

      messageValidator = new MessageValidator(logger);
      messageFactory = new MessageFactory(logger, applicationInstanceId);

      AddEventHandlers();
    }

    private void AddEventHandlers()
    {
      options.ReconnectDelayHandler += SleepWithBackoffReconnectDelay;

      options.AsyncErrorEventHandler += LogAsyncError;
      options.ClosedEventHandler += LogConnectionClosed;
      options.DisconnectedEventHandler += LogConnectionDisconnected;
      options.ReconnectedEventHandler += LogConnectionReconnected;
      options.ServerDiscoveredEventHandler += LogServerDiscovered;
      options.LameDuckModeEventHandler += LogLameDuckMode;
      options.HeartbeatAlarmEventHandler += LogHeartbeatAlarm;
      options.UnhandledStatusEventHandler += LogUnhandledStatusEvent;
      options.FlowControlProcessedEventHandler += LogFlowControlProcessedEvent;
    }

    private void RemoveEventHandlers()
    {
      options.ReconnectDelayHandler -= SleepWithBackoffReconnectDelay;

      options.AsyncErrorEventHandler -= LogAsyncError;
      options.ClosedEventHandler -= LogConnectionClosed;
      options.DisconnectedEventHandler -= LogConnectionDisconnected;
      options.ReconnectedEventHandler -= LogConnectionReconnected;
      options.ServerDiscoveredEventHandler -= LogServerDiscovered;
      options.LameDuckModeEventHandler -= LogLameDuckMode;
      options.HeartbeatAlarmEventHandler -= LogHeartbeatAlarm;
      options.UnhandledStatusEventHandler -= LogUnhandledStatusEvent;
      options.FlowControlProcessedEventHandler -= LogFlowControlProcessedEvent;
    }

    /// <summary>
    /// Delays each reconnect by blocking the calling thread inside the handler. The wait is
    /// min(attempts × 2, 120) seconds plus jitter. For example, attempt 5 waits 10 s plus up to 999
    /// ms, and attempt 70 waits 120 s plus jitter.
    /// </summary>
    private void SleepWithBackoffReconnectDelay(object? sender, ReconnectDelayEventArgs args)
    {
      var delay =
        TimeSpan.FromSeconds(Math.Min(args.Attempts * 2, MaxCreateConnectionRetryDelayInSeconds));

      var jitter = TimeSpan.FromMilliseconds(Random.Next(CreateConnectionDelayJitterInMilliseconds));
      delay = delay.Add(jitter);
      Thread.Sleep(delay);

      logger.LogDebug(
        "{Attempt}. Reconnect attempt after waiting for {Delay} seconds.",
        args.Attempts, delay.TotalSeconds
      );
    }

    /// <summary>
    /// One shared instance for all connections supplies the jitter values.
    /// </summary>
    private static readonly Random Random = new Random();

    /// <summary>
    /// Each event argument is read through null-conditional access, so a null args or subscription
    /// logs null values instead of throwing.
    /// </summary>
    private void LogAsyncError(object? sender, ErrEventArgs? args)
    {
      logger.LogError(
        "Async error: {Error} for client {ClientName} on subject {Subject}",
        args?.Error,
        args?.Subscription?.Connection?.Opts.Name,
        args?.Subscription?.Subject
      );
    }

    private void LogConnectionClosed(object? sender, ConnEventArgs? args)
    {
      logger.LogDebug(

        args?.Error, "Connection closed for client {ClientName}.", args?.Conn?.Opts.Name
      );
    }

    private void LogConnectionDisconnected(object? sender, ConnEventArgs? args)
    {
      logger.LogDebug(
        args?.Error, "Connection disconnected for client {ClientName}", args?.Conn?.Opts.Name
      );
    }

    private void LogConnectionReconnected(object? sender, ConnEventArgs? args)
    {
      logger.LogDebug(
        args?.Error, "Connected reconnected for client {ClientName}", args?.Conn?.Opts.Name
      );
    }

    private void LogServerDiscovered(object? sender, ConnEventArgs? args)
    {
      logger.LogDebug(
        args?.Error, "Server {Host} discovered for client {ClientName}",
        args?.Conn?.ServerInfo.Host, args?.Conn?.Opts.Name
      );
    }

    private void LogLameDuckMode(object? sender, ConnEventArgs? args)
    {
      logger.LogDebug(
        args?.Error, "Server entered lame duck mode for client {ClientName}", args?.Conn?.Opts.Name
      );
    }

    private void LogHeartbeatAlarm(object? sender, HeartbeatAlarmEventArgs? args)
    {
      logger.LogTrace(
        "Heartbeat alarm event for client {ClientName} on subject {Subject}",
        args?.Conn?.Opts.Name,
        args?.Sub?.Subject
      );
    }

    private void LogUnhandledStatusEvent(object? sender, UnhandledStatusEventArgs? args)
    {
      logger.LogTrace(
        "Unhandled status event, status: {Status} for client {ClientName} on subject {Subject}",
        args?.Status,
        args?.Conn?.Opts.Name,
        args?.Sub?.Subject
      );
    }

    private void LogFlowControlProcessedEvent(object? sender, FlowControlProcessedEventArgs? args)
    {
      logger.LogTrace(
        "Flow control processed event, fcSubject: {FcSubject}, source: {Source}, " +
        "for client {ClientName} on subject {Subject}",
        args?.FcSubject,
        args?.Source,
        args?.Conn?.Opts.Name,
        args?.Sub?.Subject
      );
    }

    /// <summary>
    /// Closes the connection without draining, so in-flight messages are not waited for; DrainAsync
    /// is the draining path.
    /// </summary>
    public void Dispose()
    {
      connection.Dispose();
      RemoveEventHandlers();
    }

    /// <summary>
    /// The request/reply subscription validates the request against TRequest, awaits the handler
    /// and publishes its bytes as a TReply. Any exception from validation, the handler or
    /// publishing goes to errorHandler and is not rethrown into the NATS callback.
    /// </summary>
    IDisposable IChannelConnection.Subscribe<
      TChannel, TRequest, TReply>(
      Subject subject,
      Func<byte[], CancellationToken, Task<byte[]>> handler,
      INotifySubscriptionError<TChannel> errorHandler)
    {
      var cancellationToken = cts.Token;

      var subscription = connection.SubscribeAsync(
        subject.InternalValue, async (_, args) =>
        {
          try
          {
            var requestMsg = args.Message;

            messageValidator.ValidateRequestMessage(requestMsg, typeof(TRequest));

            var replyBytes = await handler(requestMsg.Data, cancellationToken);

            PublishReplyMessage<TReply>(requestMsg, replyBytes);
          }
          catch (Exception e)
          {
            errorHandler.OnSubscriptionError(e);
          }
        }
      );

      // The raw subscription is returned wrapped, so disposing the result is how a caller ends the
      // subscription.
      return new NatsConnectionSubscription(logger, subject, subscription);
    }

    /// <summary>
    /// This is the one-way variant: no reply is published, and exceptions from validation or the
    /// handler go to errorHandler.
    /// </summary>
    IDisposable IChannelConnection.Subscribe<TChannel, TRequest>(
      Subject subject, Func<byte[], CancellationToken, Task> handler,
      INotifySubscriptionError<TChannel> errorHandler)
    {
      var cancellationToken = cts.Token;

      var subscription = connection.SubscribeAsync(
        subject.InternalValue, async (_, args) =>
        {
          try
          {
            var requestMsg = args.Message;

            messageValidator.ValidateRequestMessage(requestMsg, typeof(TRequest));

            await handler(requestMsg.Data, cancellationToken);
          }
          catch (Exception e)
          {
            errorHandler.OnSubscriptionError(e);
          }
        }
      );

      return new NatsConnectionSubscription(logger, subject, subscription);
    }

    /// <summary>
    /// The reply carries the request's correlation id and TReply's version. Any failure, including
    /// a missing version attribute on TReply, is rethrown as HandlerException, which the
    /// subscription callback then reports to errorHandler.
    /// </summary>
    private void PublishReplyMessage<TReply>(
      Msg requestMessage, byte[] replyBytes)
    {
      try
      {
        var replyMsg = messageFactory.CreateReplyMessageFromRequestMessage(
          requestMessage, replyBytes, typeof(TReply)
        );

        // The reply goes out on the connection whose subscription received the request, read from
        // the message rather than from the field.
        var connectionFromArrivalSubscription = GetConnectionFromArrivalSubscription(requestMessage);
        connectionFromArrivalSubscription.Publish(replyMsg);
      }
      catch (Exception e)
      {
        throw new HandlerException("Failed to publish reply message", e);
      }
    }

    private IConnection GetConnectionFromArrivalSubscription(Msg message)
    {
      return message.ArrivalSubscription.Connection;
    }

    /// <summary>
    /// Returns true only when the drain finishes; a timeout or any other error logs and returns
    /// false. The timeout is truncated to whole milliseconds, so 2.5 s becomes 2500. In every case
    /// the finally block disposes the connection and detaches the handlers.
    /// </summary>
    public async Task<bool> DrainAsync(TimeSpan timeout)
    {
      logger.LogDebug("Nats client '{Name}' draining connection ...", ApplicationInstanceId);
      try
      {
        await connection.DrainAsync((int)timeout.TotalMilliseconds);
      }
      catch (NATSTimeoutException e)
      {
        logger.LogWarning(
          e,
          "Nats client '{Name}' hit timeout draining its connection", ApplicationInstanceId
        );
        return false;
      }
      catch (Exception e)
      {
        logger.LogError(
          e, "Nats client '{Name}' encountered an unexpected problem draining its connection",
          ApplicationInstanceId
        );
        return false;
      }
      finally
      {
        connection.Dispose();
        RemoveEventHandlers();
      }

      logger.LogDebug("Nats client '{Name}' finished draining connection", ApplicationInstanceId);
      return true;
    }

    /// <summary>
    /// The version header comes from TRequest's MessageVersionAttribute, and a missing attribute
    /// throws NotSupportedException before anything is sent. No correlation id is passed, so a new
    /// one is generated.
    /// </summary>
    void IChannelConnection.Publish<TRequest>(Subject subject, byte[] messageBytes)
    {
      var version = SemVerHelper.GetMessageVersion<TRequest>();
      var msg = messageFactory.CreateMessage(subject, messageBytes, version.VersionText);
      connection.Publish(msg);
    }

    /// <summary>
    /// The reply is validated against TReply before its data is returned. A missing header, an
    /// unparsable version or a different major version surfaces as HandlerException, and only the
    /// payload bytes reach the caller.
    /// </summary>
    async Task<byte[]> IChannelConnection.RequestAsync<TRequest, TReply>(
      Subject subject, byte[] requestAsBytes, CancellationToken ct)
    {
      var version = SemVerHelper.GetMessageVersion<TRequest>();
      var requestMsg = messageFactory.CreateMessage(subject, requestAsBytes, version.VersionText);

      var replyMsg = await connection.RequestAsync(requestMsg, ct);
      messageValidator.ValidateReplyMessage(replyMsg, typeof(TReply));

      return replyMsg.Data;
    }

    public async ValueTask DisposeAsync()
    {
      // Drains using the NATS client's default drain timeout.
      await DrainAsync(TimeSpan.FromMilliseconds(Defaults.DefaultDrainTimeout));
    }
  }
}
