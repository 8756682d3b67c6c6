/*
 * Two-way packet channel: exposes pipe and session ids, the remote identity, host and certificate,
 * and the local Uri, and moves whole byte-array packets asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Connection.Protocols
{
	internal interface IPipe : IDisposable
	{
		PipeId PipeId { get; }
		Id SessionId { get; }
		IIdentity RemoteIdentity { get; }
		string RemoteHost { get; }
		X509Certificate2 RemoteCertificate { get; }
		Uri LocalUri { get; }

		Task WritePacketAsync(byte[] packet, CancellationToken ct);
		Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct);

		Task<byte[]> ReadPacketAsync(CancellationToken ct);

		/// <summary>
		/// Besides Dispose from IDisposable, there are two close calls: CloseWrite and Close.
		/// </summary>
		void CloseWrite();
		void Close();
	}
}
