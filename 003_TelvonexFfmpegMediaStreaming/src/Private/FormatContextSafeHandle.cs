/*
 * Holds one FFmpeg AVFormatContext pointer and frees it at most once, through Dispose or the
 * finalizer. Derived classes decide whether the constructor allocates the context or leaves the
 * handle null for later setup.
 */
using FFmpeg.AutoGen;
using System;

namespace Telvonex.FfmpegMediaStreaming.Private
{
    internal unsafe class FormatContextSafeHandle : IDisposable
    {
        private AVFormatContext* handle;

        protected FormatContextSafeHandle(bool allocateHandle)
        {
            if (allocateHandle)
            {
                handle = Allocate();
            }
        }
        ~FormatContextSafeHandle()
        {
            this.Dispose(false);
        }

        protected bool IsInvalid => handle == null;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a reference to the field so derived code can let FFmpeg write a new context into
        /// it; a later release frees whatever pointer is stored then.
        /// </summary>
        protected ref AVFormatContext* DangerousGetHandle() => ref handle;

        protected virtual void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
        }

        private static AVFormatContext* Allocate()
        {
            return ffmpeg.avformat_alloc_context();
        }

        private void ReleaseUnmanagedResources()
        {
            if (!IsInvalid)
            {
                ffmpeg.avformat_free_context(handle);
                // Nulling the field makes any later Dispose or finalizer call skip the free.
                handle = null;
            }
        }
    }
}
