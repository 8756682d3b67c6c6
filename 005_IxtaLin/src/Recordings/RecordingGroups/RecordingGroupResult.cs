/*
 * Result codes for recording group calls, all with explicit numbers; None is 0, Success is 1, and
 * failures run from 10 to 140.
 */
using JetBrains.Annotations;

// ReSharper disable IdentifierTypo

namespace IxtaLin.Recordings.RecordingGroups
{
	[PublicAPI]
	public enum RecordingGroupResult
	{
		None                     = 0,
		Success                  = 1,
		UnableToProcessRequest   = 10,
		InvalidRequest           = 20,
		VersionNotSupported      = 40,
		NotFound                 = 110,
		MaximumNumberReached     = 120,
		InvalidStreamOptions     = 130,
		RecordingGroupInUse      = 140
	}
}
