/*
 * Recording states; Unknown is 0, so an unset value reads as Unknown.
 */
using System.Reflection;

namespace IxtaLin.Recordings
{
	[Obfuscation(Exclude = true)]
	public enum RecordingStatus
	{
		Unknown,
		Completed,
		Recording,
		Initiated
	}
}
