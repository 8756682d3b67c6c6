using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Common.Net
{
	/// <summary>
	/// Defines a TCP service.
	/// </summary>
	public interface ITcpService
	{
		/// <summary>
		/// Creates a new TCP socket that listens for incoming connections. Call AcceptConnectionAsync to get the actual connection.
		/// </summary>
		/// <param name="port">TCP listen port. If port is not specified, then port is chosen automatically.</param>
		TcpServer StartServer(int port = 0);

		/// <summary>
		/// Creates a new TCP socket that listens for incoming connections on the specified local endpoint.
		/// </summary>
		/// <param name="localEndPoint">IP endpoint describing local interface on which to listen for incoming connections. If port is not specified, then port is chosen automatically.</param>
		TcpServer StartServer(IPEndPoint localEndPoint);

		/// <summary>
		/// Accepts a incoming network connection.
		/// </summary>
		/// <param name="tcpServer">The created TCP server that is accepting incoming connections.</param>
		/// <returns>Asynchronous result containing a stream for further communication.</returns>
		Task<TcpStream> AcceptConnectionAsync(TcpServer tcpServer, CancellationToken ct);

		/// <summary>
		/// Connects to the specified remote endpoint.
		/// <para>The connection that is made from the local interface is chosen automatically.</para>
		/// </summary>
		/// <param name="port">TCP port.</param>
		/// <returns>Asynchronous result containing a stream for further communication.</returns>
		Task<TcpStream> ConnectAsync(int port, CancellationToken ct);

		/// <summary>
		/// Connects to the specified remote endpoint.
		/// <para>The connection that is made from the local interface is chosen automatically.</para>
		/// </summary>
		/// <param name="port">TCP port.</param>
		/// <param name="timeout">Timeout.</param>
		/// <returns>Asynchronous result containing a stream for further communication.</returns>
		Task<TcpStream> ConnectAsync(int port, TimeSpan timeout, CancellationToken ct);

		/// <summary>
		/// Connects to the specified remote endpoint.
		/// <para>The connection that is made from the local interface is chosen automatically.</para>
		/// </summary>
		/// <param name="remoteEndPoint">Remote endpoint.</param>
		/// <returns>Asynchronous result containing a stream for further communication.</returns>
		Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, CancellationToken ct);

		/// <summary>
		/// Connects to the specified remote endpoint.
		/// <para>The connection that is made from the local interface is chosen automatically.</para>
		/// </summary>
		/// <param name="remoteEndPoint">Remote endpoint.</param>
		/// <param name="timeout">Timeout.</param>
		/// <returns>Asynchronous result containing a stream for further communication.</returns>
		Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, TimeSpan timeout, CancellationToken ct);
	}
}
