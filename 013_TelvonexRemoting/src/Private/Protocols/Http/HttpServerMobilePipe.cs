/*
 * Server end of an HTTP pipe. Incoming packets are pushed in from outside through ReceivedData
 * rather than read from a stream, and outgoing packets are written to a single HTTP response. An
 * arriving packet is handed straight to the oldest still-pending reader, or queued until a read
 * asks for it; both queues are guarded by one lock. Each write completes pipeClosedTcs, with a
 * result on success or the exception on failure, so its owner learns when the response is done.
 * Dispose fails waiting readers and drops queued packets.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.Protocols.Http
{
	internal class HttpServerMobilePipe : IPipe, IHttpServerPipe
	{
		private readonly AsyncStream writeStream;
		private readonly IPEndPoint remotEndPoint;
		private readonly TaskCompletionSource<bool> pipeClosedTcs;
		private readonly HttpListenerResponse webResponse;
		private readonly TaskThrottler writeLock = new TaskThrottler(1);
		private readonly object syncRoot = new object();
		private readonly System.Collections.Generic.Queue<byte[]> queuedPackets = new System.Collections.Generic.Queue<byte[]>();
		private readonly System.Collections.Generic.Queue<TaskCompletionSource<byte[]>> queuedReaders = new System.Collections.Generic.Queue<TaskCompletionSource<byte[]>>();
		private bool isDisposed;

		public HttpServerMobilePipe(PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 remoteCertificate, AsyncStream writeStream, Uri localUri, IPEndPoint remotEndPoint, TaskCompletionSource<bool> pipeClosedTcs, HttpListenerResponse webResponse)
		{
			PipeId = pipeId;
			// This side has no session id, unlike the client pipe, which reuses its pipe id.
			SessionId = Id.None;
			RemoteIdentity = remoteIdentity;
			RemoteCertificate = remoteCertificate;
			LocalUri = localUri;

			this.writeStream = writeStream;
			this.remotEndPoint = remotEndPoint;
			this.pipeClosedTcs = pipeClosedTcs;
			this.webResponse = webResponse;

			RemoteHost = remotEndPoint.Address.ToString();
		}

		public PipeId PipeId { get; private set; }

		public Id SessionId { get; private set; }

		public IIdentity RemoteIdentity { get; private set; }

		public string RemoteHost { get; private set; }

		public X509Certificate2 RemoteCertificate { get; private set; }

		public Uri LocalUri { get; private set; }

		public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
		{
			try
			{
				await WriteLockAsync(() => SendDataAsync(packet, ct));
				// The first successful write finishes the exchange, and later TrySetResult calls
				// change nothing. Errors go to the completion source instead of the caller, so
				// this method does not throw.
				pipeClosedTcs.TrySetResult(true);
			}
			catch (Exception e)
			{
				pipeClosedTcs.TrySetException(e);
			}
		}

		public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
		{
			// Status code and description are set before any body bytes are written, as
			// HttpListenerResponse requires.
			webResponse.StatusCode = 400;
			webResponse.StatusDescription = description;
			return WritePacketAsync(packet, ct);
		}

		public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
		{
			return await ReadDataAsync(ct);
		}

		public void ReceivedData(byte[] packet)
		{
			TaskCompletionSource<byte[]> readerTcs = null;

			lock (syncRoot)
			{
				if (isDisposed)
				{
					return;
				}

				while (queuedReaders.Any())
				{
					readerTcs = queuedReaders.Dequeue();

					// Readers whose task is already complete, such as cancelled reads, are
					// discarded, so the packet is not handed to a reader that can no longer
					// receive it.
					if (readerTcs.Task.IsCompleted)
					{
						readerTcs = null;
						continue;
					}
					break;
				}

				if (readerTcs == null)
				{
					queuedPackets.Enqueue(packet);
				}
			}
			// Completed outside the lock, so the reader's continuations cannot run while syncRoot
			// is held.
			readerTcs?.TrySetResult(packet);
		}

		public void CloseWrite()
		{
		}

		public void Close()
		{
			Dispose();
		}

		public void Dispose()
		{
			try
			{
				lock (syncRoot)
				{
					isDisposed = true;
					foreach (var tcs in queuedReaders)
					{
						// Each reader is failed on the thread pool, which keeps its continuations
						// out of the lock.
						Task.Run(() => tcs.TrySetException(new ChannelTerminatedException()));
					}
					queuedReaders.Clear();
					queuedPackets.Clear();
				}
				Log.Trace("Close");
			}
			catch (Exception e)
			{
				Log.Warn("Error while disposing {0}, {1}", this, e.Message);
			}

			// Set even if cleanup threw, so whoever waits on the response is released.
			pipeClosedTcs.TrySetResult(true);
		}

		public override string ToString()
		{
			return Common.Format.Text("{0}:{1}<={2}", LocalUri.Host, LocalUri.Port, remotEndPoint);
		}

		private Task<byte[]> ReadDataAsync(CancellationToken ct)
		{
			var readerTcs = new TaskCompletionSource<byte[]>();
			byte[] clientPacket = null;

			lock (syncRoot)
			{
				if (isDisposed)
				{
					readerTcs.TrySetException(new ChannelTerminatedException());
					return readerTcs.Task;
				}
				else if (queuedPackets.Any() && !ct.IsCancellationRequested)
				{
					clientPacket = queuedPackets.Dequeue();
				}
				else
				{
					queuedReaders.Enqueue(readerTcs);
				}
			}

			if (clientPacket != null)
			{
				readerTcs.TrySetResult(clientPacket);
			}

			readerTcs.TrySetCanceledFrom(ct);

			return readerTcs.Task;
		}

		private async Task SendDataAsync(byte[] packet, CancellationToken ct)
		{
			await writeStream.WriteAsync(packet, 0, packet.Length, ct);
			await writeStream.FlushAsync(ct);
		}

		private Task WriteLockAsync(Func<Task> function)
		{
			return writeLock.Run(() => function(), Telvonex.Core.Threading.TaskPriority.System);
		}
	}
}
