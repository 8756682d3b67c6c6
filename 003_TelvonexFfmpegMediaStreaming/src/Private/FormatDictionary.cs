/*
 * Builds an FFmpeg option dictionary. IEnumerable is implemented only so C# collection
 * initializers, which call Add, can be used; enumerating it throws.
 */
using System;
using System.Collections;
using FFmpeg.AutoGen;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal class FormatDictionary : IEnumerable, IDisposable
	{
		private readonly FormatDictionarySafeHandle handle = new FormatDictionarySafeHandle();

		/// <summary>
		/// av_dict_set may allocate or reallocate the dictionary, so it is given the pointer's
		/// address; flags pass through unchanged.
		/// </summary>
		public unsafe void Add(string key, string value, int flags = 0)
		{
			fixed (AVDictionary** ptr = &handle.DangerousGetHandle())
				FfmpegHelper.ThrowOnError(ffmpeg.av_dict_set(ptr, key, value, flags));
		}

		public unsafe ref AVDictionary* DangerousGetHandle() => ref handle.DangerousGetHandle();

		public void Dispose() => handle.Dispose();

		public IEnumerator GetEnumerator() => throw new System.InvalidOperationException();
	}
}
