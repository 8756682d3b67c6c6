/*
 * Extends the frame read filter with a query for whether the source carries audio.
 */
using Telvonex.MediaStreaming;

namespace Telvonex.FfmpegMediaStreaming
{
	public interface IFfmpegRtspReader : IMediaFrameReadFilter
	{
		bool HasAudio();
	}
}
