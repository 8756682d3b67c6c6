/*
 * Turns audio packets into MediaFrames by copying their bytes and timing them in milliseconds from
 * the first audio packet, then adding the stream start time.
 */
using System;
using Telvonex.MediaStreaming;
using FFmpeg.AutoGen;
using JetBrains.Annotations;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal sealed class NativeAudioPacketParser
	{
		/// <summary>
		/// Holds AV_NOPTS_VALUE until the first packet's pts is recorded; if that pts is itself
		/// unset, the next packet is tried.
		/// </summary>
		private long firstAudioPts = ffmpeg.AV_NOPTS_VALUE;

		public NativeAudioPacketParser([NotNull] AudioStreamInfo audioStreamInfo)
		{
			AudioStreamInfo = audioStreamInfo;
		}

		[NotNull]
		public AudioStreamInfo AudioStreamInfo { get; }

		public unsafe MediaFrame CreateAudioFrameFromPacket(AVPacket* packet, DateTime streamStartTime)
		{
			if (firstAudioPts == ffmpeg.AV_NOPTS_VALUE)
				firstAudioPts = packet->pts;

			// FFmpeg seems to always identify PCM frames as key frames so we just override that behavior here
			var isKeyFrame = true;

			// Rescales the pts offset into milliseconds: with a 1/8000 timebase and an offset of
			// 16000, the frame lands 2000 ms after streamStartTime. A packet without pts is placed
			// at streamStartTime.
			var timestampAbsoluteMilliseconds = TimeSpan.FromMilliseconds(ffmpeg.av_rescale_q(packet->pts == ffmpeg.AV_NOPTS_VALUE ? 0L : packet->pts - firstAudioPts, AudioStreamInfo.Timebase, NativePacketParserConstants.TimebaseMilliseconds));

			// Copied because the native packet is unreferenced right after this frame is built.
			var temp = new byte[packet->size];
			System.Runtime.InteropServices.Marshal.Copy((IntPtr)packet->data, temp, 0, packet->size);

			return new MediaFrame(MajorFormat.Audio, isKeyFrame ? FrameType.IntraFrame : FrameType.PredictedFrame, false, streamStartTime + timestampAbsoluteMilliseconds, (DataSpan)temp);
		}
	}
}
