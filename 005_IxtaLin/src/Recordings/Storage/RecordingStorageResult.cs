/*
 * Result codes for storage limit calls, all with explicit numbers; None is 0, Success is 1, and
 * failures run from 10 to 130.
 */
using JetBrains.Annotations;

namespace IxtaLin.Recordings.Storage
{
	[PublicAPI]
	public enum RecordingStorageResult
	{
		None                         = 0,
		Success                      = 1,
		UnableToProcessRequest       = 10,
		InvalidRequest               = 20,
		UnsupportedVersion           = 40,
		DiskNotFound                 = 110,
		InvalidSizeValue             = 120,
		SuppliedSizeBelowMinimumLimit = 130
	}
}
