/*
 * Turns video packets into MediaFrames: the FFmpeg key flag decides intra or predicted, the
 * timestamp is the millisecond offset from the first video packet added to streamStartTime, and
 * H264 payloads are re-prefixed.
 */
using System;
using Telvonex.MediaStreaming;
using FFmpeg.AutoGen;
using JetBrains.Annotations;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal sealed class NativeVideoPacketParser
	{
		/// <summary>
		/// Holds AV_NOPTS_VALUE until the first packet with a pts sets the zero point.
		/// </summary>
		private long firstVideoPts = ffmpeg.AV_NOPTS_VALUE;

		public NativeVideoPacketParser([NotNull] VideoStreamInfo videoStreamInfo)
		{
			VideoStreamInfo = videoStreamInfo;
		}

		[NotNull]
		public VideoStreamInfo VideoStreamInfo { get; }

		[NotNull]
		public unsafe MediaFrame CreateVideoFrameFromPacket(AVPacket* packet, DateTime streamStartTime)
		{
			if (firstVideoPts == ffmpeg.AV_NOPTS_VALUE)
				firstVideoPts = packet->pts;

			var isKeyFrame = (packet->flags & ffmpeg.AV_PKT_FLAG_KEY) != 0;

			// With a 1/90000 timebase and a pts offset of 180000, the result is 2000 ms; a packet
			// with no pts gets offset 0, so it is placed at streamStartTime.
			var timestampAbsoluteMilliseconds = TimeSpan.FromMilliseconds(ffmpeg.av_rescale_q(packet->pts == ffmpeg.AV_NOPTS_VALUE ? 0L : packet->pts - firstVideoPts, VideoStreamInfo.Timebase, NativePacketParserConstants.TimebaseMilliseconds));

			// The bytes are copied out because the shared packet is unreferenced after this call.
			var temp = new byte[packet->size];
			System.Runtime.InteropServices.Marshal.Copy((IntPtr)packet->data, temp, 0, packet->size);
			var dataSpan = (DataSpan)temp;
			// H264 NAL units arrive with four-byte start codes (a 32-bit big-endian 1) and are
			// rewritten with three-byte ones.
			if (VideoStreamInfo.CodecId == AVCodecID.AV_CODEC_ID_H264)
			{
				// Splits the copy at each start code; the joined units, not the copy, become the
				// frame's data.
				var nalUnits = NalUnitPrefixService.GetNalUnits(dataSpan, NalUnitPrefixFormat.FourByteStartCode);
				dataSpan = NalUnitPrefixService.ToPrefixedData(nalUnits, NalUnitPrefixFormat.ThreeByteStartCode);
			}
			
			return new MediaFrame(MajorFormat.Video, isKeyFrame ? FrameType.IntraFrame : FrameType.PredictedFrame, false, streamStartTime + timestampAbsoluteMilliseconds, dataSpan);
		}
	}
}
