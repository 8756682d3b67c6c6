/*
 * Serves one long-lived HTTP pipe. Outgoing packets are encrypted with the server session key and
 * written, one write at a time, to a response stream. Incoming request bodies arrive through
 * ReceivedData, are decrypted with the client session key and passed to readers. Packets and
 * waiting readers meet in two queues guarded by syncRoot: a packet completes the oldest reader
 * that is still pending, or it waits in queuedPackets until ReadPacketAsync takes it. Dispose
 * marks the pipe closed, faults the waiting readers, drops buffered packets and completes
 * pipeClosedTcs so its owner learns the pipe is gone.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols.Http
{
	internal partial class HttpServerPipe : IPipe, IHttpServerPipe
	{
		private readonly ISecurityService securityService;
		/// <summary>
		/// Has a count of one, so each write-and-flush finishes before the next starts and packets
		/// do not interleave on the shared response stream.
		/// </summary>
		private readonly TaskThrottler writeLock = new TaskThrottler(1);
		private readonly SessionKey clientSessionKey;
		private readonly SessionKey serverSessionKey;
		private readonly AsyncStream writeStream;
		private readonly IPEndPoint remotEndPoint;
		/// <summary>
		/// Completed by Dispose; the code that created the pipe awaits this task to find out when
		/// the pipe has closed.
		/// </summary>
		private readonly TaskCompletionSource<bool> pipeClosedTcs;
		private readonly object syncRoot = new object();
		private bool isDisposed;
		private readonly Queue<byte[]> queuedPackets = new Queue<byte[]>();
		private readonly Queue<TaskCompletionSource<byte[]>> queuedReaders = new Queue<TaskCompletionSource<byte[]>>();

		public HttpServerPipe(ISecurityService securityService, PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 remoteCertificate, SessionKey clientSessionKey, SessionKey serverSessionKey, AsyncStream writeStream, Uri localUri, IPEndPoint remotEndPoint, TaskCompletionSource<bool> pipeClosedTcs)
		{
			this.securityService = securityService;
			PipeId = pipeId;
			// The session id is the same value as the pipe id.
			SessionId = pipeId;
			RemoteIdentity = remoteIdentity;
			RemoteCertificate = remoteCertificate;
			LocalUri = localUri;
			this.clientSessionKey = clientSessionKey;
			this.serverSessionKey = serverSessionKey;
			this.writeStream = writeStream;
			this.remotEndPoint = remotEndPoint;
			this.pipeClosedTcs = pipeClosedTcs;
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
			// Encryption runs before the write lock is taken, so only the stream I/O is
			// serialized.
			var encryptedPacket = EncryptPacket(packet);
			await WriteLockAsync(() => SendPacketAsync(encryptedPacket, ct));
		}

		public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
		{
			return await ReadDataAsync(ct);
		}

		public void ReceivedData(byte[] encryptedPacket)
		{
			var packet = DecryptPacket(encryptedPacket);
			TaskCompletionSource<byte[]> queuedReader = null;
			lock (syncRoot)
			{
				if (isDisposed)
				{
					return;
				}

				// Skips readers whose task has already completed, for instance by cancellation, so
				// the packet goes to the first reader still waiting for it.
				while (queuedReaders.Any())
				{
					queuedReader = queuedReaders.Dequeue();
					if (!queuedReader.Task.IsCompleted)
					{
						break;
					}
					queuedReader = null;
				}

				// No live reader, so the packet is buffered for the next ReadDataAsync call.
				if (queuedReader == null)
				{
					queuedPackets.Enqueue(packet);
				}
			}

			// The reader is completed outside the lock so its continuations do not run while
			// syncRoot is held.
			if (queuedReader != null)
			{
				queuedReader.TrySetResult(packet);
			}
		}

		/// <summary>
		/// Has no effect; this pipe closes its writing side only through Dispose.
		/// </summary>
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
					foreach (var queuedReader in queuedReaders)
					{
						// Faulting is pushed to the thread pool so the readers' continuations do
						// not run inside the lock.
						Task.Run(() => queuedReader.TrySetException(new ChannelTerminatedException()));
					}
					queuedReaders.Clear();
					queuedPackets.Clear();
				}
				Log.Debug("Close");
			}
			catch (Exception ex)
			{
				Log.Warn("Error while disposing {0}, {1}", this, ex.Message);
			}

			// Reached even when the cleanup above throws, because that exception is logged and
			// swallowed, so anyone awaiting the closed task is released.
			pipeClosedTcs.TrySetResult(true);
		}

		public override string ToString()
		{
			return Format.Text("{0}:{1}<={2}", LocalUri.Host, LocalUri.Port, remotEndPoint);
		}

		private byte[] EncryptPacket(byte[] packet)
		{
			// Empty packets, and every packet on a pipe without a server session key, are written
			// unchanged.
			if (packet.Length == 0 || serverSessionKey == null)
			{
				return packet;
			}
			return securityService.Encrypt(packet, serverSessionKey);
		}

		private byte[] DecryptPacket(byte[] encryptedPacket)
		{
			// The client key is null on HTTPS pipes, so their request bodies are passed through as
			// received.
			if (encryptedPacket.Length == 0 || clientSessionKey == null)
			{
				return encryptedPacket;
			}
			return securityService.Decrypt(encryptedPacket, clientSessionKey);
		}

		private Task<byte[]> ReadDataAsync(CancellationToken ct)
		{
			var tcs = new TaskCompletionSource<byte[]>();

			byte[] queuedPacket = null;
			lock (syncRoot)
			{
				if (isDisposed)
				{
					tcs.TrySetException(new ChannelTerminatedException());
					return tcs.Task;
				}

				// A buffered packet is handed over only if the token is not already cancelled;
				// otherwise the reader is queued and the token handling below completes it.
				if (queuedPackets.Any() && !ct.IsCancellationRequested)
				{
					queuedPacket = queuedPackets.Dequeue();
				}
				else
				{
					queuedReaders.Enqueue(tcs);
				}
			}
			if (queuedPacket != null)
			{
				tcs.TrySetResult(queuedPacket);
			}
			// Ties the task to the token; if the result was already set above, the task is already
			// complete.
			tcs.TrySetCanceledFrom(ct);
			return tcs.Task;
		}

		private async Task SendPacketAsync(byte[] packet, CancellationToken ct)
		{
			await writeStream.WritePacketAsync(packet, ct);
			// Flushes after every packet so the client receives it at once instead of waiting on a
			// buffer.
			await writeStream.FlushAsync(ct);
		}

		private Task WriteLockAsync(Func<Task> function)
		{
			return writeLock.Run(function, TaskPriority.High);
		}
	}
}
