/*
 * Server end of an HTTP connection that moves packets both ways. Outgoing packets are encrypted
 * with the server session key and written to the held-open response stream one at a time through a
 * single-slot throttler. Incoming data is pushed in by ReceivedData and decrypted with the client
 * session key. It then goes to the oldest waiting reader, or is queued until ReadPacketAsync asks
 * for it. syncRoot guards both queues and the disposed flag, and Dispose fails every waiting
 * reader.
 */
using System;
using System.Collections.Generic;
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
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Common.Security;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
	internal class HttpServerPipe: IPipe, IHttpServerPipe
	{
		/// <summary>
		/// A single slot means writes from concurrent callers reach the stream one at a time, so
		/// one packet and its flush never interleave with another.
		/// </summary>
		private readonly TaskThrottler writeLock = new TaskThrottler(1);
		private readonly ISecurityService securityService;
		private readonly SessionKey clientSessionKey;
		private readonly SessionKey serverSessionKey;
		private readonly AsyncStream writeStream;
		private readonly IPEndPoint remotEndPoint;
		private readonly TaskCompletionSource<bool> pipeClosedTcs;
		private bool isDisposed;
		private readonly object syncRoot = new object();
		private readonly Queue<byte[]> queuedPackets = new Queue<byte[]>();
		private readonly Queue<TaskCompletionSource<byte[]>> queuedReaders = new Queue<TaskCompletionSource<byte[]>>();

		public HttpServerPipe(
			ISecurityService securityService, 
			PipeId pipeId, 
			IIdentity remoteIdentity,
			X509Certificate2 remoteCertificate, 
			SessionKey clientSessionKey, 
			SessionKey serverSessionKey, 
			AsyncStream writeStream, 
			Uri localUri,
			IPEndPoint remotEndPoint,
			TaskCompletionSource<bool> pipeClosedTcs)
		{
			this.securityService = securityService;
			this.PipeId = pipeId;
			this.SessionId = pipeId;
			this.RemoteIdentity = remoteIdentity;
			this.RemoteCertificate = remoteCertificate;
			this.LocalUri = localUri;
			this.clientSessionKey = clientSessionKey;
			this.serverSessionKey = serverSessionKey;
			this.writeStream = writeStream;
			this.remotEndPoint = remotEndPoint;
			this.pipeClosedTcs = pipeClosedTcs;
			this.RemoteHost = remotEndPoint.Address.ToString();
		}

		public PipeId PipeId { get; private set; }

		public Id SessionId { get; private set; }

		public IIdentity RemoteIdentity { get; private set; }

		public string RemoteHost { get; private set; }

		public X509Certificate2 RemoteCertificate { get; private set; }

		public Uri LocalUri { get; private set; }

		public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
		{
			var encryptedPacket = EncryptPacket(packet);
			await WriteLockAsync(() => SendPacketAsync(encryptedPacket, ct));
		}

		public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
		{
			throw new NotSupportedException();
		}

		public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
		{
			return await ReadDataAsync(ct);
		}

		public void ReceivedData(byte[] encryptedPacket)
		{
			var packet = DecryptPacket(encryptedPacket);

			TaskCompletionSource<byte[]> reader;

			do
			{
				// Readers whose task has already completed, such as cancelled ones, are skipped.
				// TrySetResult runs outside the lock, and if the chosen reader completes in
				// between, it returns false and the loop tries the next reader, so the packet is
				// not dropped.
				reader = null;

				lock (syncRoot)
				{
					if (isDisposed)
					{
						return;
					}

					while (queuedReaders.Any())
					{
						reader = queuedReaders.Dequeue();
						if (!reader.Task.IsCompleted)
							break;
						reader = null;
					}

					if (reader == null)
					{
						queuedPackets.Enqueue(packet);
					}
				}

			}
			while (reader != null && !reader.TrySetResult(packet));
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
						// Each waiting reader is faulted on the thread pool, so its continuations
						// do not run while syncRoot is held.
						Task.Run(() => tcs.TrySetException(new ChannelTerminatedException()));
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

			// This is completed even if the cleanup above failed. WebRequestReceiver waits on it
			// to end the opening request and remove the pipe from its tables.
			pipeClosedTcs.TrySetResult(true);
		}

		public override string ToString()
		{
			return Format.Text("{0}:{1}<={2}", LocalUri.Host, LocalUri.Port, remotEndPoint);
		}

		/// <summary>
		/// Empty packets and a missing key pass through unchanged. Over HTTPS the receiver creates
		/// no session keys, so packets go out as given.
		/// </summary>
		private byte[] EncryptPacket(byte[] packet)
		{
			if (packet.Length == 0 || serverSessionKey == null)
			{
				return packet;
			}
			return securityService.Encrypt(packet, serverSessionKey);
		}

		private byte[] DecryptPacket(byte[] encryptedPacket)
		{
			if (encryptedPacket.Length == 0 || clientSessionKey == null)
			{
				return encryptedPacket;
			}
			return securityService.Decrypt(encryptedPacket, clientSessionKey);
		}

		private Task<byte[]> ReadDataAsync(CancellationToken ct)
		{
			var readerTcs = new TaskCompletionSource<byte[]>();
			byte[] packet = null;
			lock (syncRoot)
			{
				if (isDisposed)
				{
					readerTcs.TrySetException(new ChannelTerminatedException());
					return readerTcs.Task;
				}

				// A queued packet is taken only while the token is not cancelled; otherwise the
				// reader waits in queuedReaders for ReceivedData.
				if (queuedPackets.Any() && !ct.IsCancellationRequested)
				{
					packet = queuedPackets.Dequeue();
				}
				else
				{
					queuedReaders.Enqueue(readerTcs);
				}
			}

			if (packet != null)
			{
				readerTcs.TrySetResult(packet);
			}

			// This runs after any result has been set. TrySet calls leave a finished task
			// unchanged, so a reader already given a packet keeps it.
			readerTcs.TrySetCanceledFrom(ct);

			return readerTcs.Task;
		}

		private async Task SendPacketAsync(byte[] packet, CancellationToken ct)
		{
			await writeStream.WritePacketAsync(packet, ct);
			await writeStream.FlushAsync(ct);
		}

		private Task WriteLockAsync(Func<Task> function)
		{
			return writeLock.Run(function);
		}
	}
}
