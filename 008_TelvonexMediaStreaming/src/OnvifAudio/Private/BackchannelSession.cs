/*
 * Runs one RTSP backchannel session through setup and teardown. The constructor links a
 * cancellation source to the caller's token and hooks a task that completes when the client
 * session enters Playing. EstablishSessionAsync arms a setup timeout, starts the session, the
 * parser and the connector, and starts a background read loop that feeds the parser. It then waits
 * for Playing or for the read loop to end. CleanupAsync cancels and ends streaming, waits for the
 * read loop, then stops and disposes each part in turn, logging each step's failure and carrying
 * on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.RtspClient;
namespace Telvonex.MediaStreaming.OnvifAudio.Private;
sealed class BackchannelSession : IBackchannelSession
{
    private const string SetupTimeoutMessage = "Timeout when establishing ONVIF RTSP backchannel.";
    private readonly RtspStreamParser streamParser;
    private readonly CancellationTokenSource cancellationSource;
    private readonly ILog log;
    /// <summary>
    /// Starts as a completed task so that cleanup can await it even if streaming never started.
    /// </summary>
    private Task readLoopTask = Task.CompletedTask;
    public BackchannelSession(RtspServerConnector connector, RtspClientSession rtspClientSession, RtspStreamParser streamParser, ILog log, CancellationToken ct)
    {
        Connector = connector;
        RtspClientSession = rtspClientSession;
        this.streamParser = streamParser;
        this.log = log;
        cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(ct);
        Token = cancellationSource.Token;
        // The Playing handler must be attached before Start so that an early state change is not
        // missed.
        PlayingStateReached = CreatePlayingStateReachedTaskAsync(Token);
    }
    public RtspServerConnector Connector { get; }
    public RtspClientSession RtspClientSession { get; }
    public CancellationToken Token { get; }
    private Task PlayingStateReached { get; }
    public async Task EstablishSessionAsync(TimeSpan connectTimeout)
    {
        try
        {
            ArmSetupTimeout(connectTimeout);
            await StartStreamingAsync();
            await WaitForPlayingStateReachedAsync();
        }
        catch (OperationCanceledException)
        {
            // Both the setup timeout and the caller's cancellation are reported as this
            // setup-timeout contact error.
            throw new ContactMediaException(SetupTimeoutMessage);
        }
        finally
        {
            // Disarming the timer stops a session that has been established from being cancelled
            // later by the setup timeout.
            DisarmSetupTimeout();
        }
        // Catches a cancellation that arrived just as Playing was reached.
        if (Token.IsCancellationRequested)
            throw new ContactMediaException(SetupTimeoutMessage);
    }
    public async Task CleanupAsync()
    {
        // Cancelling first makes the read loop's pending read stop, so the await below can finish.
        StopStreaming();
        try
        {
            await readLoopTask;
        }
        catch (Exception x) when (x.IsNotFatal())
        {
            log.Warn("ONVIF backchannel read loop ended during cleanup: {0}", (object)x);
        }
        // The RTSP session is stopped before the parser is stopped and the connector is disposed.
        TryTeardown(RtspClientSession.Stop, "stop the RTSP session");
        TryTeardown(streamParser.Stop, "stop the stream parser");
        TryTeardown(RtspClientSession.Dispose, "dispose the RTSP session");
        TryTeardown(Connector.Dispose, "dispose the connector");
    }
    private void TryTeardown(Action step, string description)
    {
        try
        {
            step();
        }
        catch (Exception x) when (x.IsNotFatal())
        {
            log.Warn("Failed to {0} during ONVIF backchannel cleanup: {1}", description, x);
        }
    }
    private async Task WaitForPlayingStateReachedAsync()
    {
        // If the read loop ends first, the connection closed or failed before Playing.
        if (await Task.WhenAny(PlayingStateReached, readLoopTask) == readLoopTask)
        {
            StopStreaming();
            // WhenAny never throws; it just lets the Playing task, which was cancelled through its
            // token registration, settle before the read-loop error is raised.
            await Task.WhenAny(PlayingStateReached);
            throw CreateReadLoopEndedException(readLoopTask);
        }
        await PlayingStateReached;
    }
    private void ArmSetupTimeout(TimeSpan timeout)
    {
        cancellationSource.CancelAfter(timeout);
    }
    private void DisarmSetupTimeout()
    {
        // -1 means an infinite delay and turns off the pending timeout.
        cancellationSource.CancelAfter(-1);
    }
    private async Task StartStreamingAsync()
    {
        RtspClientSession.Start();
        streamParser.Start();
        await Connector.StartAsync(Token);
        // Runs on the thread pool, and cleanup and the Playing wait both observe it through
        // readLoopTask.
        readLoopTask = Task.Run(() => ReadLoopAsync(Token));
    }
    private void StopStreaming()
    {
        try
        {
            cancellationSource.Cancel();
            Connector.EndStreaming();
        }
        catch (Exception x) when (x.IsNotFatal())
        {
            log.Warn("Failed to signal ONVIF backchannel stop: {0}", (object)x);
        }
    }
    private async Task ReadLoopAsync(CancellationToken ct)
    {
        byte[] buffer = new byte[8192];
        try
        {
            while (!ct.IsCancellationRequested)
            {
                int read = await Connector.ReadAsync(buffer, 0, buffer.Length, ct);
                // Zero bytes means the remote side closed the stream.
                if (read == 0)
                    break;
                streamParser.Write(buffer, read);
            }
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Cancellation that was requested ends the loop normally; any other exception faults
            // the task.
            log.Debug("ONVIF backchannel read loop stopped.");
        }
    }
    private static MediaException CreateReadLoopEndedException(Task completedTask)
    {
        Asserter.Requires(completedTask.IsCompleted);
        try
        {
            // Turns the loop's outcome into an error: a media exception is returned as is, other
            // non-fatal failures are wrapped, and a normal finish becomes a contact error.
            completedTask.GetAwaiter().GetResult();
        }
        catch (MediaException result)
        {
            return result;
        }
        catch (Exception innerException) when (innerException.IsNotFatal())
        {
            return new GeneralMediaException("Failed while negotiating ONVIF RTSP backchannel.", innerException);
        }
        return new ContactMediaException("ONVIF RTSP backchannel connection closed before reaching Playing state.");
    }
    private Task CreatePlayingStateReachedTaskAsync(CancellationToken ct)
    {
        // Continuations run asynchronously so the RTSP state-change handler does not run the
        // waiting code inline.
        TaskCompletionSource<bool> playingStateReached = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        RtspClientSession.StateChanged += delegate (object? _, RtspClientStateChangedEventArgs args)
        {
            if (args.NewState == RtspClientState.Playing)
            {
                playingStateReached.TrySetResult(result: true);
            }
        };
        // Cancellation, from the setup timeout or from StopStreaming, cancels the Playing task so
        // waiters return.
        ct.Register(delegate
        {
            playingStateReached.TrySetCanceled(ct);
        });
        return playingStateReached.Task;
    }
}
