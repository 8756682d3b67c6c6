/*
 * Declares a TCP contract for starting servers, accepting connections on them and connecting out,
 * each connection producing a stream.
 */
namespace Telvonex.Remoting.Private.Common.Net
{
	using Telvonex.Remoting.Private.Common.Net.Private;
	using System;
	using System.Net;
	using System.Threading;
	using System.Threading.Tasks;

	internal interface ITcpService
	{
		TcpServer StartServer(Int32 port = 0);

		TcpServer StartServer(IPEndPoint localEndPoint);

		Task<TcpStream> AcceptConnectionAsync(TcpServer tcpServer, CancellationToken ct);

		Task<TcpStream> ConnectAsync(Int32 port, CancellationToken ct);

		/// <summary>
		/// The timeout overloads add a time limit to the connection attempt alongside the
		/// cancellation token.
		/// </summary>
		Task<TcpStream> ConnectAsync(Int32 port, TimeSpan timeout, CancellationToken ct);

		Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, CancellationToken ct);

		Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, TimeSpan timeout, CancellationToken ct);
	}
}
