/*
 * Wraps another data channel so that any single read or write taking longer than a set timeout is
 * cancelled. Each call links the caller's token with a per-direction token source, arms that
 * direction's timer, forwards to the wrapped channel, and disarms the timer in a finally block.
 * When a timer fires, it cancels its source under the dispose lock. Neither source is ever
 * recreated, so once a direction times out, every later call in that direction gets an
 * already-cancelled token.
 */
namespace Telvonex.MediaStreaming.DataStreaming
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Logging;

	internal class TimeoutDataChannel : IExtendedDataChannel
	{
		/// <summary>
		/// Minus one millisecond is the value Timer.Change treats as infinite; as a period it makes
		/// the timer one-shot, and as a due time it disarms the timer.
		/// </summary>
		private static readonly TimeSpan InfiniteTimeout = TimeSpan.FromMilliseconds(-1);

		private readonly IExtendedDataChannel outputChannel;
		private readonly TimeSpan timeout;
		/// <summary>
		/// Reads and writes get separate sources, so a read timeout leaves writes running and the
		/// other way round.
		/// </summary>
		private readonly CancellationTokenSource readCts;
		private readonly CancellationTokenSource writeCts;
		private readonly Timer readTimer;
		private readonly Timer writeTimer;
		/// <summary>
		/// Shared by both timer callbacks and Dispose, so a callback can never call Cancel on a
		/// source that Dispose has already released.
		/// </summary>
		private readonly object disposeLock = new object();
		private bool isDisposed;

		public TimeoutDataChannel(IExtendedDataChannel outputChannel, TimeSpan timeout)
		{
			this.outputChannel = outputChannel;
			this.timeout = timeout;

			this.readCts = new CancellationTokenSource();
			this.writeCts = new CancellationTokenSource();

			// A timer built without a due time stays idle until Change arms it.
			this.readTimer = new Timer(_ =>
			{
				lock (this.disposeLock)
				{
					if (this.isDisposed)
					{
						return;
					}

					Log.Info("Canceling reading because of timeout.");
					this.readCts.Cancel();
				}
			});

			this.writeTimer = new Timer(_ =>
			{
				lock (this.disposeLock)
				{
					if (this.isDisposed)
					{
						return;
					}

					Log.Info("Canceling writing because of timeout.");
					this.writeCts.Cancel();
				}
			});
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public async Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct = default(CancellationToken))
		{
			this.ThrowIfDisposed();
			// The linked token trips when either the caller cancels or the read timer fires. For
			// example, with a five-second timeout, a read still pending after five seconds is
			// cancelled, while one finishing in two seconds disarms the timer first.
			using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, this.readCts.Token))
			{
				// Arms a one-shot timer for this read only. The finally block disarms it,
				// so the timeout counts per call, not per connection.
				this.readTimer.Change(this.timeout, InfiniteTimeout);
				try
				{
					var output = await this.outputChannel.ReadAsync(numberBytes, tokenSource.Token);
					return output;
				}
				finally
				{
					this.readTimer.Change(InfiniteTimeout, InfiniteTimeout);
				}
			}
		}

		public async Task WriteAsync(IEnumerable<byte> data, CancellationToken ct = default(CancellationToken))
		{
			this.ThrowIfDisposed();
			using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, this.writeCts.Token))
			{
				// Per call, like the read timer: it is armed here and disarmed in the finally
				// block.
				this.writeTimer.Change(this.timeout, InfiniteTimeout);
				try
				{
					await this.outputChannel.WriteAsync(data, tokenSource.Token);
				}
				finally
				{
					this.writeTimer.Change(InfiniteTimeout, InfiniteTimeout);
				}
			}
		}

		public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct = default(CancellationToken))
		{
			this.ThrowIfDisposed();
			using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, this.readCts.Token))
			{
				this.readTimer.Change(this.timeout, InfiniteTimeout);
				try
				{
					return await this.outputChannel.ReadAsync(buffer, offset, count, tokenSource.Token);
				}
				finally
				{
					this.readTimer.Change(InfiniteTimeout, InfiniteTimeout);
				}
			}
		}

		public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
		{
			this.ThrowIfDisposed();
			using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, this.readCts.Token))
			{
				this.readTimer.Change(this.timeout, InfiniteTimeout);
				try
				{
					return this.outputChannel.Read(buffer, offset, count, tokenSource.Token);
				}
				finally
				{
					this.readTimer.Change(InfiniteTimeout, InfiniteTimeout);
				}
			}
		}

		public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
		{
			this.ThrowIfDisposed();
			using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, this.writeCts.Token))
			{
				this.writeTimer.Change(this.timeout, InfiniteTimeout);
				try
				{
					this.outputChannel.Write(buffer, offset, count, tokenSource.Token);
				}
				finally
				{
					this.writeTimer.Change(InfiniteTimeout, InfiniteTimeout);
				}
			}
		}

		/// <summary>
		/// The flag is set under the lock, so repeated calls return early. With disposing false,
		/// only the flag is set.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			lock (this.disposeLock)
			{
				if (this.isDisposed) return;
				if (disposing)
				{
					this.DisposeManagedResources();
				}

				this.isDisposed = true;
			}
		}

		/// <summary>
		/// The wrapped channel is disposed too, so this wrapper owns it.
		/// </summary>
		private void DisposeManagedResources()
		{
			this.outputChannel.Dispose();
			this.readCts.Dispose();
			this.writeCts.Dispose();
			this.readTimer.Dispose();
			this.writeTimer.Dispose();
		}

		private void ThrowIfDisposed()
		{
			if (this.isDisposed) {
				throw new ObjectDisposedException(this.GetType().FullName);
			}
		}
	}
}
