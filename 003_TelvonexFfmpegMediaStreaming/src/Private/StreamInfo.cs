/*
 * Read-only view over a native AVStream whose properties read the native struct on every access,
 * so it is valid only while the owning format context is open.
 */
using System;
using System.Runtime.InteropServices;
using FFmpeg.AutoGen;
using JetBrains.Annotations;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal class StreamInfo
	{
		/// <summary>
		/// Points into memory owned by the format context; nothing here frees it.
		/// </summary>
		protected readonly unsafe AVStream* Stream;

		protected unsafe StreamInfo(AVStream* stream)
		{
			Stream = stream;
		}

		public unsafe AVCodecID CodecId => Stream->codecpar->codec_id;

		public unsafe int StreamIndex => Stream->index;

		public unsafe AVRational Timebase => Stream->time_base;

		[CanBeNull]
		public unsafe byte[] ExtraData
		{
			get
			{
				// Null when the codec has no extra data; otherwise every access copies it into a
				// new array.
				if (Stream->codecpar->extradata == null || Stream->codecpar->extradata_size == 0)
					return null;

				var extraData = new byte[Stream->codecpar->extradata_size];
				Marshal.Copy((IntPtr)Stream->codecpar->extradata, extraData, 0, Stream->codecpar->extradata_size);
				return extraData;
			}
		}

		public override string ToString()
		{
			return $"{CodecId}";
		}
	}
}
