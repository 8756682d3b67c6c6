/*
 * Video-specific stream properties read from codec parameters and the stream's frame rate.
 */
using FFmpeg.AutoGen;
using Telvonex.MediaStreaming;
using static System.FormattableString;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal sealed class VideoStreamInfo : StreamInfo
	{
		public unsafe VideoStreamInfo(AVStream* stream) : base(stream)
		{
		}

		public unsafe double FramesPerSecond
		{
			get
			{
				var num = Stream->r_frame_rate.num;
				var den = Stream->r_frame_rate.den;
				// A zero or negative denominator yields 0; for example, 30000/1001 gives about
				// 29.97.
				return den <= 0 ? 0.0 : num / (double)den;
			}
		}

		/// <summary>
		/// Width and height are cast to unsigned values as they are.
		/// </summary>
		public unsafe Resolution Resolution => new Resolution((uint)Stream->codecpar->width, (uint)Stream->codecpar->height);

		public unsafe AspectRatio SampleAspectRatio
		{
			get
			{
				var num = Stream->codecpar->sample_aspect_ratio.num;
				var den = Stream->codecpar->sample_aspect_ratio.den;
				// Any component below 1, such as an unknown 0/1 ratio, falls back to square pixels
				// (1:1).
				return num < 1 || den < 1 ? new AspectRatio(1, 1) : new AspectRatio((uint)num, (uint)den);
			}
		}

		public override string ToString() => Invariant($"{CodecId}: Resolution={Resolution}, FPS={FramesPerSecond:F}, SAR={SampleAspectRatio}");
	}
}
