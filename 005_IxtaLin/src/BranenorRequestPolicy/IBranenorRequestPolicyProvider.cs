using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.BranenorRequestPolicy
{
	/// <summary>
	/// This interface should be implemented by user of the library to provide
	/// authentication values and a way to update the values on a 'challenge'.
	/// </summary>
	[ThreadSafeInterface]
	public interface IBranenorRequestPolicyProvider
	{

		/// <summary>
		/// Create a <see cref="IBranenorRequestPolicy" /> that will be used within the library
		/// when communicating with a device.
		/// </summary>
		/// <param name="branenorDevice">The BRANENOR device that will be accessed using the policy.</param>
		/// <param name="ct">Cancellation token to cancel the request.</param>
		[ItemNotNull]
		Task<IBranenorRequestPolicy> CreateRequestPolicyAsync(BranenorDevice branenorDevice, CancellationToken ct);
	}
}
