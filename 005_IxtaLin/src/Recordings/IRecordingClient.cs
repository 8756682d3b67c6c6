using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

// ReSharper disable IdentifierTypo

namespace IxtaLin.Recordings
{
	/// <summary>
	/// Every method needs a non-null device; recording ids must not be empty.
	/// </summary>
	public interface IRecordingClient
	{
		/// <summary>
		/// Stop a local storage recording.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="recordingId">The recording id. Must not be null/empty.</param>
		Task StopLocalStorageRecordingAsync(BranenorDevice device, string recordingId, CancellationToken ct);

		/// <summary>
		/// Delete a local storage recording.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="recordingId">The recording id. Must not be null/empty.</param>
		Task DeleteLocalStorageRecordingAsync(BranenorDevice device, string recordingId, CancellationToken ct);

		/// <summary>
		/// Downloads local storage disk information.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<IReadOnlyList<LocalStorageDisk>> ListLocalStorageDisksAsync(BranenorDevice device, CancellationToken ct);

		/// <summary>
		/// Downloads local storage disk information.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="diskIds">The ids of disks that should be returned.</param>
		Task<IReadOnlyList<LocalStorageDisk>> ListLocalStorageDisksAsync(BranenorDevice device, [NotNull] IEnumerable<string> diskIds, CancellationToken ct);

		/// <summary>
		/// Lists all local storage recordings using BRANENOR on a specific device.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<IReadOnlyList<LocalStorageRecording>> ListLocalStorageRecordingsAsync(BranenorDevice device, CancellationToken ct);

		/// <summary>
		/// Gets all event ids from either SD-card or NAS-drive.
		/// </summary>
		/// <remarks>
		/// NOTE: this method is blocking in the sense that HTTP streaming is used and the response is not flushed.
		/// </remarks>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="diskId">The disk id. (SD_DISK or NetworkShare for SD/NAS). Must not be null/empty.</param>
		Task<IEnumerable<string>> ListAllEventIdsAsync(BranenorDevice device, string diskId, CancellationToken ct);

		/// <summary>
		/// Lists all recordings of a specified disk Id.
		/// </summary>
		/// <remarks>
		/// This method is blocking in the sense that HTTP streaming is used and the response
		/// is not flushed until the whole request is loaded.
		/// </remarks>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<IEnumerable<BranenorRecording>> ListRecordingsAsync(BranenorDevice device, SearchOptions searchOptions, CancellationToken ct, TimeSpan? httpTimeout = null);

		/// <summary>
		/// Lists the recording for a recording id.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="recordingId">The recording id. Must not be null.</param>
		[ItemCanBeNull]
		Task<BranenorRecording> ListRecordingAsync([NotNull] BranenorDevice device, [NotNull] string recordingId, CancellationToken ct);

		/// <summary>
		/// Lists all active recordings - deprecated by telvonex, part of the 
		/// recordings server api.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<IEnumerable<BranenorRecording>> ListActiveRecordingsAsync(BranenorDevice device, CancellationToken ct);
	}
}
