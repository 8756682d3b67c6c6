/*
 * Wraps an extended data channel so that every read or write is cancelled when it runs longer than
 * a fixed timeout. Each call links the caller's token with a shared read or write cancellation
 * source and arms a one-shot timer before calling the inner channel. The timer is disarmed in
 * finally when the call ends. When a timer fires first, it cancels its source and the inner call
 * sees cancellation. Timer callbacks and Dispose share one lock, so a callback never cancels a
 * source that is already disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.DataStreaming
{
    /// <summary>
    /// The inner channel is owned: disposing this wrapper disposes it.
    /// </summary>
    internal class TimeoutDataChannel<T> : IExtendedDataChannel where T:IExtendedDataChannel
    {
        /// <summary>
        /// A period of -1 ms makes Timer.Change disarm the timer or fire it only once.
        /// </summary>
        private static readonly TimeSpan InfiniteTimeout = TimeSpan.FromMilliseconds(-1);

        private readonly T outputChannel;
        private readonly TimeSpan timeout;

        /// <summary>
        /// These sources are created once and never replaced; after a timer cancels one, every
        /// later linked token of that direction starts out cancelled.
        /// </summary>
        private readonly CancellationTokenSource readCts;
        private readonly CancellationTokenSource writeCts;

        private readonly Timer readTimer;
        private readonly Timer writeTimer;

        private readonly object disposeLock = new object();

        private bool isDisposed;

        private readonly ILog log = Log.Create();

        public TimeoutDataChannel(T outputChannel, TimeSpan timeout)
        {
            log.Debug("Constructing");

            this.outputChannel = outputChannel;
            this.timeout = timeout;

            readCts = new CancellationTokenSource();
            writeCts = new CancellationTokenSource();

            // Timers are created unarmed; each call arms them with Change.
            readTimer = new Timer(_ =>
            {
                // Holding disposeLock while checking isDisposed keeps the callback from touching a
                // disposed source.
                lock (disposeLock)
                {
                    if (!isDisposed)
                    {
                        log.Info("Canceling reading because of timeout.");
                        readCts.Cancel();
                    }
                }
            });

            writeTimer = new Timer(_ =>
            {
                lock (disposeLock)
                {
                    if (!isDisposed)
                    {
                        log.Info("Canceling writing because of timeout.");
                        writeCts.Cancel();
                    }
                }
            });
        }

        /// <summary>
        /// Gives subclasses access to the wrapped channel.
        /// </summary>
        protected T OutputChannel => outputChannel;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
        {
            ThrowIfDisposed();

            // The linked token ends when either the caller cancels or the read timer cancels
            // readCts.
            using (var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, readCts.Token))
            {
                // Arms the timer once for the whole call; e.g. with a 5 s timeout, a read that
                // returns after 2 s disarms it, and one still waiting at 5 s is cancelled.
                readTimer.Change(timeout, InfiniteTimeout);
                try
                {
                    return await outputChannel.ReadAsync(numberBytes, combinedCts.Token);
                }
                finally
                {
                    // Also runs when the inner read throws, so the timer cannot fire later and
                    // cancel the shared source.
                    readTimer.Change(InfiniteTimeout, InfiniteTimeout);
                }
            }
        }

        public Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
        {
            // Writes of enumerable data go through the shared write-timeout helper.
            Func<CancellationToken, Task> taskGetter = token => outputChannel.WriteAsync(data, token);
            return RunWithTimeoutAsync(taskGetter, ct);
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            ThrowIfDisposed();

            using (var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, readCts.Token))
            {
                readTimer.Change(timeout, InfiniteTimeout);
                try
                {
                    return await outputChannel.ReadAsync(buffer, offset, count, combinedCts.Token);
                }
                finally
                {
                    readTimer.Change(InfiniteTimeout, InfiniteTimeout);
                }
            }
        }

        public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            ThrowIfDisposed();

            using (var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, readCts.Token))
            {
                readTimer.Change(timeout, InfiniteTimeout);
                try
                {
                    // The blocking inner Read is only interrupted if it observes the linked token.
                    return outputChannel.Read(buffer, offset, count, combinedCts.Token);
                }
                finally
                {
                    readTimer.Change(InfiniteTimeout, InfiniteTimeout);
                }
            }
        }

        public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            ThrowIfDisposed();

            using (var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, writeCts.Token))
            {
                // The write path uses its own timer and source, so a timed-out read does not
                // cancel writes.
                writeTimer.Change(timeout, InfiniteTimeout);
                try
                {
                    outputChannel.Write(buffer, offset, count, combinedCts.Token);
                }
                finally
                {
                    writeTimer.Change(InfiniteTimeout, InfiniteTimeout);
                }
            }
        }

        public override string ToString()
        {
            // Describes the wrapper as its inner channel.
            return OutputChannel.ToString();
        }

        /// <summary>
        /// Runs any token-taking operation under the write timer, so subclasses can time other
        /// write-like calls the same way.
        /// </summary>
        protected async Task RunWithTimeoutAsync(Func<CancellationToken, Task> taskProvider, CancellationToken ct)
        {
            ThrowIfDisposed();

            using (var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, writeCts.Token))
            {
                writeTimer.Change(timeout, InfiniteTimeout);
                try
                {
                    await taskProvider(combinedCts.Token);
                }
                finally
                {
                    writeTimer.Change(InfiniteTimeout, InfiniteTimeout);
                }
            }
        }

        /// <summary>
        /// The lock is held for the whole disposal, so a timer callback that fires meanwhile waits
        /// and then sees isDisposed set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (disposeLock)
            {
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        log.Debug("Disposing");

                        DisposeManagedResources();
                    }

                    isDisposed = true;
                }
            }
        }

        /// <summary>
        /// The inner channel is disposed first; the sources and timers follow.
        /// </summary>
        private void DisposeManagedResources()
        {
            outputChannel.Dispose();
            readCts.Dispose();
            writeCts.Dispose();
            readTimer.Dispose();
            writeTimer.Dispose();
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
