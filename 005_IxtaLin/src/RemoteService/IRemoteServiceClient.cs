using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.RemoteService
{
	/// <remarks>
	/// Only the methods used in the RemoteTunneling service are included in this interface.
	/// Others may exist depending on user requirement.
	/// </remarks>
	public interface IRemoteServiceClient
	{
		/// <summary>
		/// Enables/Disables one-click/remote service on a product unit.
		/// </summary>
		/// <param name="branenorDevice">The device information where the operation should be performed. Must not be null.</param>
		/// <param name="state">The state to set.</param>
		/// <param name="ct">Cancellation token to cancel this request.</param>
		/// <exception cref="ArgumentNullException">
		/// 1. When one of the parameters are null or empty.
		/// </exception>
		Task SetConfigAsync(BranenorDevice branenorDevice, RemoteServiceState state, CancellationToken ct);

		/// <summary>
		/// Will set the remote-tunnel configuration on gateway.
		/// </summary>
		/// <param name="branenorDevice">The device information where the operation should be performed. Must not be null.</param>
		/// <param name="parameters">Parameters for setting proxy info. Must not be null.</param>
		/// <param name="ct">Cancellation token to cancel this request.</param>
		/// <exception cref="ArgumentException">1. when the params of setProxy are invalid.</exception>
		Task SetProxyAsync(BranenorDevice branenorDevice, SetProxyParameters parameters, CancellationToken ct);
	}
}
