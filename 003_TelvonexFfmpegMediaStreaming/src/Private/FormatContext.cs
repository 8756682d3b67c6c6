/*
 * Opens an FFmpeg input from a URI and option dictionary, probes its streams and turns the packets
 * it reads into MediaFrame objects. The constructor opens the input, fills stream information and
 * then picks streams: one supported video stream is required and one supported audio stream is
 * optional. Each picked stream gets its own packet parser. ReadFrame reads into one reused packet,
 * sends it to the parser whose stream index matches and unreferences the packet afterwards. An
 * interrupt callback aborts blocking FFmpeg calls once more than the timeout has passed since
 * construction or the last OnFrameReceived call, so callers must call OnFrameReceived as frames
 * arrive to keep reading alive.
 */
using System;
using System.Diagnostics;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using FFmpeg.AutoGen;
using JetBrains.Annotations;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal sealed class FormatContext : FormatContextSafeHandle
	{
		/// <summary>
		/// Kept in a field so the delegate stays reachable for as long as FFmpeg may call it; a
		/// delegate held only in a local could be collected while native code still points to it.
		/// </summary>
		[NotNull] private readonly AVIOInterruptCB_callback interruptCallback;
		[NotNull] private readonly NativeVideoPacketParser nativeVideoPacketParser;
		[CanBeNull] private readonly NativeAudioPacketParser nativeAudioPacketParser;
		private readonly TimeSpan timeout;
		/// <summary>
		/// Stopwatch timestamp in Stopwatch ticks, not TimeSpan ticks.
		/// </summary>
		private long lastFrameReceived;
		/// <summary>
		/// One native packet reused for every read, so ReadFrame calls must not overlap.
		/// </summary>
		private readonly PacketSafeHandle safePacketHandle = PacketSafeHandle.CreatePacket();

		private unsafe FormatContext([NotNull] Uri uriWithPassword, [NotNull] FormatDictionary options, TimeSpan timeout) : base(true)
		{
			this.timeout = timeout;
			// Set before the input is opened because the interrupt callback already runs during
			// opening and probing, and it measures the timeout from this value.
			lastFrameReceived = Stopwatch.GetTimestamp();

			interruptCallback = _ => InterruptCallback();
			// Installed before avformat_open_input so that opening and stream probing are also cut
			// off by the timeout.
			DangerousGetHandle()->interrupt_callback.callback = interruptCallback;

			fixed (AVFormatContext** formatContextPtr = &DangerousGetHandle())
			fixed (AVDictionary** optionsPtr = &options.DangerousGetHandle())
			{
				// Both pointers are pinned so FFmpeg can write through them: it sets the context
				// pointer and replaces the options dictionary with the entries it did not use.
				FfmpegHelper.ThrowOnError(ffmpeg.avformat_open_input(formatContextPtr, uriWithPassword.AbsoluteUri, null, optionsPtr));
			}

			// Fills codecpar for each stream, which FindStreams reads next.
			FfmpegHelper.ThrowOnError(ffmpeg.avformat_find_stream_info(DangerousGetHandle(), null));

			var (videoStreamInfo, audioStreamInfo) = FindStreams();

			nativeVideoPacketParser = new NativeVideoPacketParser(videoStreamInfo);
			if (audioStreamInfo != null)
				nativeAudioPacketParser = new NativeAudioPacketParser(audioStreamInfo);
		}

		[NotNull]
		public VideoStreamInfo VideoStreamInfo => nativeVideoPacketParser.VideoStreamInfo;

		[CanBeNull]
		public AudioStreamInfo AudioStreamInfo => nativeAudioPacketParser?.AudioStreamInfo;

		public static FormatContext Open([NotNull] Uri uriWithPassword, [NotNull] FormatDictionary options, TimeSpan timeout)
		{
			return new FormatContext(uriWithPassword, options, timeout);
		}

		/// <summary>
		/// Takes the first MJPEG or H264 stream as video and the first PCM mu-law, G.726 or AAC
		/// stream as audio; later streams of a kind already found and unsupported codecs are only
		/// logged. For example, streams [AAC, H264, H264] give audio at index 0 and video at index
		/// 1, and stream 2 is ignored. It throws if no video stream is found and returns null for
		/// audio when none is found.
		/// </summary>
		public unsafe (VideoStreamInfo Video, AudioStreamInfo Audio) FindStreams()
		{
			VideoStreamInfo videoStreamInfo = null;
			AudioStreamInfo audioStreamInfo = null;

			// Copies the context struct; the streams pointer in the copy still refers to the
			// native stream array.
			var formatContext = *DangerousGetHandle();
			for (var i = 0; i < formatContext.nb_streams; i++)
			{
				var stream = formatContext.streams[i];
				var codecId = stream->codecpar->codec_id;
				Log.Debug("Found stream with codec ID '{0}'", codecId);

				switch (codecId)
				{
					case AVCodecID.AV_CODEC_ID_MJPEG:
					case AVCodecID.AV_CODEC_ID_H264:
						if (videoStreamInfo != null)
						{
							Log.Warn($"Ignoring duplicate video stream with codec ID '{codecId}'");
							// Inside the switch, continue moves to the next stream, which here has
							// the same effect as break.
							continue;
						}

						videoStreamInfo = new VideoStreamInfo(stream);
						break;
					case AVCodecID.AV_CODEC_ID_PCM_MULAW:
					case AVCodecID.AV_CODEC_ID_ADPCM_G726LE:
					case AVCodecID.AV_CODEC_ID_AAC:
						if (audioStreamInfo != null)
						{
							Log.Warn($"Ignoring duplicate audio stream with codec ID '{codecId}'");
							continue;
						}

						audioStreamInfo = new AudioStreamInfo(stream);
						break;
					default:
						Log.Warn($"Ignoring unsupported codec ID '{codecId}'");
						break;
				}
			}

			if (videoStreamInfo == null)
				throw new GeneralMediaException("Failed to find a video stream");

			Log.Debug("Found video stream {0}", videoStreamInfo);
			if (audioStreamInfo != null)
				Log.Debug("Found audio stream {0}", audioStreamInfo);

			return (videoStreamInfo, audioStreamInfo);
		}

		/// <summary>
		/// Returns null for a packet from an ignored stream, so callers keep reading rather than
		/// stop. AVERROR_EOF and AVERROR_EXIT, the error FFmpeg returns when the interrupt callback
		/// aborts a read, both become an end-of-stream frame; any other failure is rethrown.
		/// </summary>
		[CanBeNull]
		public unsafe MediaFrame ReadFrame(DateTime streamStartTime)
		{
			try
			{
				// Disposing the reference unreferences the packet once the frame is built; the
				// parsers copy the packet bytes, so the frame does not depend on that memory.
				using (var packet = ReadFrameInternal(safePacketHandle))
					return CreateMediaFrameFromPacket(packet, streamStartTime);
			}
			catch (FfmpegMediaException ffmpegMediaException)
			{
				if (ffmpegMediaException.Result == ffmpeg.AVERROR_EOF || ffmpegMediaException.Result == ffmpeg.AVERROR_EXIT)
					return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.Eof);

				throw;
			}
		}

		/// <summary>
		/// Restarts the timeout clock. ReadFrame does not call this, so if no caller resets it
		/// within the timeout, the next blocking read is interrupted.
		/// </summary>
		public void OnFrameReceived()
		{
			lastFrameReceived = Stopwatch.GetTimestamp();
		}

		/// <summary>
		/// The native input is closed on both paths, but the packet handle is another managed
		/// object, so it is disposed only on an explicit Dispose and never from the finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			ReleaseUnmanagedResources();
			if (disposing) safePacketHandle.Dispose();
		}

		private unsafe PacketReference ReadFrameInternal(PacketSafeHandle packetSafeHandle)
		{
			FfmpegHelper.ThrowOnError(ffmpeg.av_read_frame(DangerousGetHandle(), packetSafeHandle.DangerousGetHandle()));
			return new PacketReference(packetSafeHandle);
		}

		/// <summary>
		/// When no audio parser exists, the null-conditional comparison of the stream index with
		/// null is false, so the packet falls through to the log line.
		/// </summary>
		[CanBeNull]
		private unsafe MediaFrame CreateMediaFrameFromPacket(AVPacket* packet, DateTime streamStartTime)
		{
			if (packet->stream_index == nativeVideoPacketParser.VideoStreamInfo.StreamIndex)
				return nativeVideoPacketParser.CreateVideoFrameFromPacket(packet, streamStartTime);
			else if (packet->stream_index == nativeAudioPacketParser?.AudioStreamInfo.StreamIndex)
				return nativeAudioPacketParser.CreateAudioFrameFromPacket(packet, streamStartTime);

			Log.Trace("Ignoring packet from stream '{0}'", packet->stream_index);
			return null;
		}

		private int InterruptCallback()
		{
			// Any nonzero return tells FFmpeg to abort. With a 10 s timeout and the last frame 12
			// s ago, this returns 1.
			return GetTimeSinceFrameReceived() > timeout ? 1 : 0;
		}

		private TimeSpan GetTimeSinceFrameReceived()
		{
			// Tick difference divided by ticks per second gives seconds; with a Frequency of
			// 10,000,000 and a difference of 25,000,000, the result is 2.5 s.
			return TimeSpan.FromSeconds((Stopwatch.GetTimestamp() - lastFrameReceived) / (double)Stopwatch.Frequency);
		}

		private void ReleaseUnmanagedResources()
		{
			if (!IsInvalid)
				Close();
		}

		private unsafe void Close()
		{
			// avformat_close_input frees the context and its streams and sets the pointer to null.
			fixed (AVFormatContext** formatContextPtr = &DangerousGetHandle())
				ffmpeg.avformat_close_input(formatContextPtr);
		}
	}
}
