/*
 * End-to-end tests of the Ralnono service API against a real NATS server, with most scenarios run
 * once on the legacy stack and once on the v2 stack. An owner client subscribes with a handler and
 * a user client publishes or requests. The handlers complete TaskCompletionSources that the tests
 * await. Most tests share the fixture's server, but the restart test starts its own server on a
 * free port so that stopping it leaves the shared one alone.
 */
using Xunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Polly.Retry;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Status;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Resilience;
using Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.Position.V1;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

namespace Telvonex.Tests.RalnonoServiceApi;

/// <summary>
/// Tests in one xUnit collection share the fixture and do not run in parallel with each other.
/// </summary>
[Collection(NatsCollection.Name)]
public class ServiceApiTests(NatsFixture fixture)
{
    /// <summary>
    /// Bounds the publish loop, each single request and the reconnect wait.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

    /// <summary>
    /// Arguments are (legacy, handlerCancelsFirst, subscribeTokenCancelledAfterwards); the first
    /// two rows are the plain case on each stack.
    /// </summary>
    [Theory]
    [InlineData(false, false, false)]
    [InlineData(true, false, false)]
    // The first message that arrives ends in the handler's own OperationCanceledException; a later one is still handled.
    [InlineData(false, true, false)]
    // The token of the subscribe call covers subscribing only: cancelling it afterwards leaves the subscription handling messages.
    [InlineData(false, false, true)]
    [InlineData(true, false, true)]
    public async Task PublishedMessageReachesSubscriber(bool legacy, bool handlerCancelsFirst, bool subscribeTokenCancelledAfterwards)
    {
        var factory = fixture.Server.CreateClientFactory(legacy);
        await using var owner = factory.CreateOwnerClient("tests-owner", "publish");
        await using var user = factory.CreateUserClient("tests-user", "publish");
        var handler = new PositionHandler { CancelFirst = handlerCancelsFirst };
        using var subscribeCts = new CancellationTokenSource();
        await using var subscription = await owner.GetSubscriber<IPositionChannel>().SubscribeAsync(handler, subscribeCts.Token);
        if (subscribeTokenCancelledAfterwards)
        {
            subscribeCts.Cancel();
        }

        var publisher = user.GetPublisher<IPositionChannel, PositionEventV1>();
        using var cts = new CancellationTokenSource(Timeout);
        // The subscription reaches the server on its own connection: publish until it is seen.
        while (!handler.Received.Task.IsCompleted)
        {
            await publisher.PublishAsync(new PositionEventV1 { Latitude = 55.6, Longitude = 12.5 }, cts.Token);
            // WhenAny does not rethrow when the delay is cancelled at the timeout; only
            // PublishAsync is handed the cancelled token.
            await Task.WhenAny(handler.Received.Task, Task.Delay(200, cts.Token));
        }

        // Rethrows the exception if OnSubscriptionError faulted Received, so a subscription error
        // fails the test here.
        var received = await handler.Received.Task;
        Assert.Equal(55.6, received.Latitude);
        Assert.Equal(12.5, received.Longitude);
    }

    [Fact]
    public async Task LegacyConnectionIsClosedWhenDrainingThrowsOnDispose()
    {
        var listener = new ClosedListener();
        // Every legacy connection gets a drainer that throws, and the listener records when a
        // connection reports ConnectionClosed.
        var factory = fixture.Server.CreateClientFactory(true, services => services
            .AddSingleton<Func<ApplicationInstanceId, IConnectionDrainer>>(_ => _ => new ThrowingDrainer())
            .AddSingleton<INatsClientConnectionEventListener>(listener));
        var user = factory.CreateUserClient("tests-user", "drain");
        using var cts = new CancellationTokenSource(Timeout);
        // Publishing first makes the client use its connection before it is disposed.
        await user.GetPublisher<IPositionChannel, PositionEventV1>().PublishAsync(new PositionEventV1(), cts.Token);

        await Assert.ThrowsAsync<InvalidOperationException>(() => user.DisposeAsync().AsTask());

        // Assert.Same checks that WhenAny's winner is the Closed task, meaning ConnectionClosed
        // arrived within 5 seconds even though draining threw.
        Assert.Same(listener.Closed.Task, await Task.WhenAny(listener.Closed.Task, Task.Delay(TimeSpan.FromSeconds(5))));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task RequestIsAnswered(bool legacy)
    {
        var factory = fixture.Server.CreateClientFactory(legacy);
        await using var owner = factory.CreateOwnerClient("tests-owner", "request");
        await using var user = factory.CreateUserClient("tests-user", "request");
        await using var subscription = await owner.GetSubscriber<IRecordingEventsChannel>().SubscribeAsync(new RecordingEventsHandler());

        var reply = await RequestAsync(user, "camera-1");

        Assert.True(ReplyStatusCode.IsOk(reply.ReplyStatus.StatusCode));
        // One camera id goes in, so exactly one event must come back, echoing that id.
        Assert.Equal("camera-1", Assert.Single(reply.RecordingEvents).CameraId);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task RequestFailingValidationIsRefused(bool legacy)
    {
        var factory = fixture.Server.CreateClientFactory(legacy);
        await using var user = factory.CreateUserClient("tests-user", "invalid");

        // A blank camera id fails the CameraId rule before anything is sent.
        await Assert.ThrowsAsync<InvalidMessagePayloadException>(() => RequestAsync(user, " "));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task ClientsReconnectAfterServerRestart(bool legacy)
    {
        // A free port keeps this server apart from the shared one on DefaultPort.
        var server = new NatsServer(NatsServer.FreePort());
        await server.StartAsync();
        try
        {
            var factory = server.CreateClientFactory(legacy);
            // The default pipeline, with short delays so the test doesn't wait for the backoff.
            Action<RetryStrategyOptions, ILogger, RetryAction> shortDelay = (options, _, _) => options.Delay = TimeSpan.FromMilliseconds(100);
            // Both factories get the same shortDelay callback; the legacy one gets null as its
            // second argument, while the v2 one gets a callback that completes immediately.
            IResiliencePipelineFactory pipelines = legacy
                ? new Ralnono.ServiceApi.NatsCommunication.Legacy.Resilience.NatsResiliencePipelineFactory(shortDelay, null)
                : new NatsResiliencePipelineFactory(shortDelay, (_, _, _) => Task.CompletedTask);
            await using var owner = factory.CreateOwnerClient("tests-owner", "restart", pipelines);
            await using var user = factory.CreateUserClient("tests-user", "restart", pipelines);
            await using var subscription = await owner.GetSubscriber<IRecordingEventsChannel>().SubscribeAsync(new RecordingEventsHandler());
            // Proves the owner and user work together before the restart; the reply only has to
            // arrive without an exception.
            await RequestAsync(user, "camera-1");

            await server.StopAsync();
            await server.StartAsync();

            // Both connections and the owner's subscription come back by themselves; until the owner's
            // is back a request can find no responder (the legacy stack doesn't retry that).
            using var cts = new CancellationTokenSource(Timeout);
            while (true)
            {
                try
                {
                    // A different camera id ensures the checked reply is produced after the
                    // restart.
                    Assert.Equal("camera-2", Assert.Single((await RequestAsync(user, "camera-2")).RecordingEvents).CameraId);
                    break;
                }
                catch (CommunicationException) when (!cts.IsCancellationRequested)
                {
                    await Task.Delay(200);
                }
            }
        }
        finally
        {
            // The await using declarations end with the try block, so the clients and the
            // subscription are disposed before the server stops.
            await server.StopAsync();
        }
    }

    private static async Task<GetRecordingEventsReplyV1> RequestAsync(IUserClient user, string cameraId)
    {
        using var cts = new CancellationTokenSource(Timeout);
        return await user.GetRequester<IRecordingEventsChannel, GetRecordingEventsRequestV1, GetRecordingEventsReplyV1>()
            .RequestAsync(new GetRecordingEventsRequestV1 { CameraIds = [cameraId], StartTime = DateTime.UtcNow.AddHours(-1), StopTime = DateTime.UtcNow }, cts.Token);
    }

    private sealed class PositionHandler : IMessageHandler<IPositionChannel, PositionEventV1>
    {
        /// <summary>
        /// Asynchronous continuations keep the awaiting test from resuming inline on the thread
        /// that delivers the message.
        /// </summary>
        public TaskCompletionSource<PositionEventV1> Received { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public bool CancelFirst { get; set; }

        public Task HandleMessageAsync(PositionEventV1 message, CancellationToken ct)
        {
            if (CancelFirst)
            {
                // Cleared before throwing, so only the first delivery is refused.
                CancelFirst = false;
                throw new OperationCanceledException();
            }

            // TrySetResult ignores the extra deliveries caused by the loop's repeated publishes.
            Received.TrySetResult(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A faulted Received also ends the publish loop, because IsCompleted is true for faulted
        /// tasks.
        /// </summary>
        public void OnSubscriptionError(Exception exception) => Received.TrySetException(exception);
    }

    private sealed class ThrowingDrainer : IConnectionDrainer
    {
        /// <summary>
        /// Throws synchronously instead of returning a faulted task.
        /// </summary>
        public Task<bool> DrainAsync(NATS.Client.IConnection connection, TimeSpan timeout) => throw new InvalidOperationException("drain failed");
    }

    private sealed class ClosedListener : INatsClientConnectionEventListener
    {
        public TaskCompletionSource Closed { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public void OnConnectionEvent(ConnectionEvent connectionEvent, string clientId, ConnectionState connectionState)
        {
            // All other connection events are ignored.
            if (connectionEvent == ConnectionEvent.ConnectionClosed)
            {
                Closed.TrySetResult();
            }
        }
    }

    private sealed class RecordingEventsHandler : IRequestHandler<IRecordingEventsChannel, GetRecordingEventsRequestV1, GetRecordingEventsReplyV1>
    {
        public Task<GetRecordingEventsReplyV1> HandleRequestAsync(GetRecordingEventsRequestV1 request, CancellationToken ct) =>
            Task.FromResult(new GetRecordingEventsReplyV1
            {
                ReplyStatus = new ReplyStatusV1 { StatusCode = ReplyStatusCode.Ok },
                RecordingEvents = request.CameraIds.Select((id, index) => new RecordingEventWithCategories
                {
                    CameraId = id, RecordingEventId = index + 1, StartTime = request.StartTime, StopTime = request.StopTime, Categories = []
                }).ToList()
            });

        /// <summary>
        /// Subscription errors are ignored by this handler.
        /// </summary>
        public void OnSubscriptionError(Exception exception)
        {
        }
    }
}
