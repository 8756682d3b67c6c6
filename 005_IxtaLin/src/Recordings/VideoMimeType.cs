/*
 * Video and image formats for recordings; Unknown is 0, the default value.
 */
using System.Reflection;

namespace IxtaLin.Recordings
{
	[Obfuscation(Exclude = true)]
	public enum VideoMimeType
	{
		Unknown,
		ImageJpeg,
		VideoMP4,
		VideoH264,
		VideoH265,
		VideoAv1
	}
}
