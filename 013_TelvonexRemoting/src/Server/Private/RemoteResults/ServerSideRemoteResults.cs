/*
 * IResults<T> implementation handed to a facade method. Each Post forwards the value to the
 * callback given at construction. TaskChainLength reports how many events are still queued in the
 * shared waiter.
 */
using Telvonex.Core;

namespace Telvonex.Remoting.Server.Private.RemoteResults;

internal class ServerSideRemoteResults<T> : IResults<T>
{
    private readonly Action<object?> resultAction;
    private readonly AsyncEventWaiter<(string parameterName, object result)> remoteResultsEventWaiter;

    public ServerSideRemoteResults(Action<object?> resultAction, AsyncEventWaiter<(string parameterName, object result)> remoteResultsEventWaiter)
    {
        this.resultAction = resultAction;
        this.remoteResultsEventWaiter = remoteResultsEventWaiter;
    }

    public long TaskChainLength => remoteResultsEventWaiter.QueuedEvents;

    public void Post(T result) => resultAction.Invoke(result);

    /// <summary>
    /// Completes at once, because posting only enqueues the value and never waits for it to be
    /// delivered.
    /// </summary>
    public Task WhenPostedAsync(CancellationToken ct = default) => Task.CompletedTask;
} // class
