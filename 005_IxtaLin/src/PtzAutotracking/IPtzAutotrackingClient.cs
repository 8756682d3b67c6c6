using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.PtzAutotracking
{
	/// <summary>
	/// API to control the PTZ autotracking behaviour on TELVONEX devices.
	/// </summary>
	public interface IPtzAutotrackingClient
	{
		/// <summary>
		/// Sets the target for the PTZ autotracking.
		/// </summary>
		/// <remarks>
		/// The object id should have been retrieved from the output of the analytics metadata producer MQTT channel.
		/// The invocation will probably not succeed, if the object identified by the object id is not known anymore
		/// by the tracking algorithm.
		/// </remarks>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="objectId">The value retrieved from the analytics metadata producer MQTT channel.</param>
		/// <param name="ct">The cancellation token.</param>
		Task SetAutotrackingTargetAsync(BranenorDevice device, int objectId, CancellationToken ct);
	}

	/// <summary>
	/// PTZ autotracking API for TELVONEX Presets v3.
	/// </summary>
	public interface IPtzAutotrackingV3Client
	{
		/// <inheritdoc cref="IPtzAutotrackingClient.SetAutotrackingTargetAsync" />
		Task SetAutotrackingTargetAsync(BranenorDevice device, int objectId, CancellationToken ct);
	}
}
