using System;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting
{
	/// <summary>
	/// <para>Provides means of making remote procedure calls. </para>
	/// </summary>
	public interface IRemotingClient
	{
		/// <summary>
		/// <para>Returns proxy of requested interface. Proxies are cached and reusable. Same proxy is returned for a specific interface, no matter if it's called on the same or different instances of IRemotingClient. </para>
		/// <para>Note: Be aware that many applications won't handle unexpected lock-up of resolved clients, due to unexpected SocketException. Try catching all relevant exceptions and retry RPC after delay, or ensure that application levels ping communication to hide lock-up from other application levels presentations.</para>
		/// </summary>
		TInterface Resolve<TInterface>() where TInterface : class;

		/// <summary>
		/// <para>Dynamically creates a client from specified interface type.</para>
		/// </summary>
		object Resolve(Type interfaceType);

		/// <summary>
		/// Makes a blocking call towards destination <paramref name="remoteUri"/> and waits for response.
		/// </summary>
		/// <param name="remoteUri">Uri of destination</param>
		T Call<T>(Func<T> remoteCall, RemoteUri remoteUri, CancellationToken ct);

		/// <summary>
		/// Makes a blocking call towards destination <paramref name="remoteUri"/> and waits for response.
		/// </summary>
		/// <param name="remoteUri">Uri of destination</param>
		void Call(Action remoteCall, RemoteUri remoteUri, CancellationToken ct);

		/// <summary>
		/// <para>Establishes multi-threaded connection to remote uri. </para>
		/// <para>In order to use remoting towards a target, it is necessary to establish a connection first. Remoting is multi-threaded, so multiple asynchronous calls can be made from different threads. This method can be interpreted as a special handshake/login method, where a single connection is established. </para>
		/// <para>Note: Currently it's not possible to establish more than one connection at the same time to a remote target. This limitation will probably be removed in the future. </para>
		/// </summary>
		Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct);

		/// <summary>
		/// <para>Closes connection to target <paramref name="remoteUri"/></para>
		/// </summary>
		void Disconnect(Uri remoteUri);

		/// <summary>
		/// <para>Closes all connections made with this instance </para>
		/// </summary>
		void Close();
	}
}
