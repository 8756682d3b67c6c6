/*
 * Owns a raw AVDictionary pointer that starts null, and frees it on Dispose or finalization.
 * av_dict_free resets the pointer to null, so a second Free does nothing.
 */
using System;
using FFmpeg.AutoGen;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal sealed class FormatDictionarySafeHandle : IDisposable
	{
		private unsafe AVDictionary* handle;

		~FormatDictionarySafeHandle()
		{
			Free();
		}

		private unsafe bool IsInvalid => handle == null;

		public void Dispose()
		{
			Free();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returned by ref so FFmpeg can allocate or replace the dictionary in place.
		/// </summary>
		public unsafe ref AVDictionary* DangerousGetHandle() => ref handle;

		private unsafe void Free()
		{
			if (!IsInvalid)
			{
				fixed (AVDictionary** ptr = &handle)
					ffmpeg.av_dict_free(ptr);
			}
		}
	}
}
