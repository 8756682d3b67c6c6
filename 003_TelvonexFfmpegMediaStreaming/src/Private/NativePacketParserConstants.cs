/*
 * Shared 1/1000 timebase into which packet timestamps are rescaled.
 */
using FFmpeg.AutoGen;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal abstract class NativePacketParserConstants
	{
		public static readonly AVRational TimebaseMilliseconds = new AVRational { num = 1, den = 1000 };
	}
}
