using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Threading;

namespace Telvonex.MediaStreaming;

/// <summary>
/// Runs a filter thread on a thread of its own: starts its filters, moves items until the input
/// ends, then stops the filters. Cancelling asks the source to end its stream.
/// </summary>
internal class FilterChainRunner
{
    private readonly ILog log = Log.Create();
    private readonly IFilterThread filterThread;

    public FilterChainRunner(IFilterThread filterThread)
    {
        this.filterThread = filterThread;
    }

    public Task ExecuteAsync(CancellationToken ct) => ExecuteAsync(null, ct);

    public async Task ExecuteAsync(Action startedAction, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        using var scheduler = new StreamingTaskScheduler();
        var transfer = Task.Factory.StartNew(() => Run(startedAction), CancellationToken.None, TaskCreationOptions.LongRunning, scheduler);

        // Ending the stream can wait for the server (e.g. an RTSP TEARDOWN), so it runs apart
        // from both the transfer thread and the cancelling thread.
        using (ct.Register(() => Task.Run(() => EndStreaming())))
        {
            await transfer.ConfigureAwait(false);
        }

        ct.ThrowIfCancellationRequested();
    }

    private void Run(Action startedAction)
    {
        Thread.CurrentThread.Priority = filterThread.ThreadPriority;
        log.Debug("Running {0}", filterThread.ThreadName);
        try
        {
            filterThread.StartFilters();
            startedAction?.Invoke();
            while (filterThread.TransferNext())
            {
            }
        }
        finally
        {
            filterThread.StopFilters();
            log.Debug("Ended {0}", filterThread.ThreadName);
        }
    }

    private void EndStreaming()
    {
        try
        {
            filterThread.EndStreaming();
        }
        catch (Exception e)
        {
            log.Warn("Could not end streaming of {0}: {1}", filterThread.ThreadName, e.Message);
        }
    }
}
