/*
 * Audio formats a recording can carry; Unknown is 0, the default value.
 */
using System.Reflection;

namespace IxtaLin.Recordings
{
	[Obfuscation(Exclude = true)]
	public enum AudioMimeType
	{
		Unknown,
		AudioMpeg
	}
}
