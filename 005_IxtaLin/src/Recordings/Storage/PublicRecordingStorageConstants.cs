/*
 * Smallest storage limit: 1024 × 1024 = 1,048,576 kilobytes, which is 1 GiB.
 */
using JetBrains.Annotations;

namespace IxtaLin.Recordings.Storage
{
	[PublicAPI]
	public static class PublicRecordingStorageConstants
	{
		public const long MinimumRecordingStorageLimitInKilobytes = 1024 * 1024;
	}
}
