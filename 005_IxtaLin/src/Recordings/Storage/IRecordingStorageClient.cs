using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Nvr;
using JetBrains.Annotations;

namespace IxtaLin.Recordings.Storage
{
	/// <summary>
	/// Sizes are in kilobytes; limits below MinimumRecordingStorageLimitInKilobytes give
	/// SuppliedSizeBelowMinimumLimit.
	/// </summary>
	[PublicAPI]
	public interface IRecordingStorageClient
	{
		/// <summary>
		/// Gets the size and usage of recordings on a storage disk.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="diskId">(Optional) If provided, it filters limits of the specified disk id</param>
		Task<NvrResponse<RecordingStorageResult, IEnumerable<StorageLimit>>> GetRecordingStorageLimitsAsync(BranenorDevice device, CancellationToken ct, string diskId = null);

		/// <summary>
		/// Sets the disk limit/quota size of where videos are recorded.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="diskId">The disk-id of a storage device.</param>
		/// <param name="size">Size limit in kilobytes for the recordings in the storage.</param>
		Task<NvrResponse<RecordingStorageResult>> SetRecordingStorageLimitAsync(BranenorDevice device, string diskId, long size, CancellationToken ct);
	}
}
