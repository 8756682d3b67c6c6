using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.RaidManagement
{
	/// <summary>
	/// Each returned container holds the status of one RAID and its disks.
	/// </summary>
	public interface IRaidManagementClient
	{
		/// <summary>
		/// Get raid status from BRANENOR API.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="ct">Cancellation token</param>
		Task<IReadOnlyCollection<RaidDiskStatusContainer>> GetStatusAsync(BranenorDevice device, CancellationToken ct);
	}
}
