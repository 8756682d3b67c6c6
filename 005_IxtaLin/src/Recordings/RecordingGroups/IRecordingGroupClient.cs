using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

// ReSharper disable CommentTypo

namespace IxtaLin.Recordings.RecordingGroups
{
	/// <summary>
	/// Create returns the new group's id; a null recordingGroupId lists all groups.
	/// </summary>
	[PublicAPI]
	public interface IRecordingGroupClient
	{
		/// <summary>
		/// Creates new recording group using BRANENOR.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="createRecordingGroupRequest"></param>
		/// <param name="diskId">The disk id refers to SD_DISK.</param>
		Task<string> CreateRecordingGroupAsync(BranenorDevice device, CreateRecordingGroupRequest createRecordingGroupRequest, string diskId, CancellationToken ct);

		/// <summary>
		/// Deletes recording group using BRANENOR.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="id">The id of a group to remove.</param>
		Task DeleteRecordingGroupAsync(BranenorDevice device, string id, CancellationToken ct);

		/// <summary>
		/// List information about all recording groups.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="recordingGroupId">Specific recording group to list.  If not supplied all recording groups wlll be listed.</param>
		Task<IReadOnlyList<RecordingGroup>> ListRecordingGroupsAsync(BranenorDevice device, CancellationToken ct, string recordingGroupId = null);

		/// <summary>
		/// Updates the recording group.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task UpdateRecordingGroupAsync(BranenorDevice device, UpdateRecordingGroupRequest updateRecordingGroupRequest, CancellationToken ct);
	}
}
