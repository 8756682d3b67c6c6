using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.Shares
{
	/// <summary>
	/// Add, modify and bind return the share or device id that the device reports.
	/// </summary>
	[PublicAPI]
	[ThreadSafeInterface]
	public interface IShareClient
	{
		/// <summary>
		/// Tests the saved NetworkStorage with the Branenor call test.cgi.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<NetworkShareTestResult> TestNetworkStorageAsync(BranenorDevice device, string niceName, string address, string shareName,
			string userName, string password, CancellationToken ct);


		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <returns>The id of a added share.</returns>
		Task<string> AddNetworkShareAsync(BranenorDevice device, string niceName, string address, string shareName,
			string userName, string password, CancellationToken ct);

		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <returns>The id of a modified share.</returns>
		Task<string> ModifyNetworkShareAsync(BranenorDevice device, string shareId, string niceName, string address,
			string shareName, string userName, string password, CancellationToken ct);

		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<string> RemoveNetworkShareAsync(BranenorDevice device, string shareId, CancellationToken ct);

		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <returns>The device id of a mounted share.</returns>
		Task<string> BindNetworkShareAsync(BranenorDevice device, string shareId, CancellationToken ct, bool autoMount = false);

		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task UnbindNetworkShareAsync(BranenorDevice device, string shareId, CancellationToken ct);

		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<IEnumerable<NetworkShare>> ListNetworkSharesAsync(BranenorDevice device, CancellationToken ct);
	}
}
