/*
 * Unbounded queue between a producer calling Send and an asynchronous consumer awaiting
 * ReceiveAsync. Events come out in the order they were sent.
 */
using System.Threading.Channels;
using static Telvonex.Core.Contracts.Asserter;

namespace Telvonex.Remoting.Server.Private.RemoteResults;

internal class AsyncEventWaiter<T>
{
    private readonly Channel<RemoteResultEvent<T>> channel = Channel.CreateUnbounded<RemoteResultEvent<T>>();

    public int QueuedEvents => channel.Reader.Count;

    /// <summary>
    /// TryWrite on an unbounded channel fails only once the writer has been completed, which
    /// Requires then reports.
    /// </summary>
    public void Send(RemoteResultEvent<T> obj) => Requires(channel.Writer.TryWrite(obj));

    public async Task<RemoteResultEvent<T>> ReceiveAsync(CancellationToken ct) => await channel.Reader.ReadAsync(ct).ConfigureAwait(false);
} // class
