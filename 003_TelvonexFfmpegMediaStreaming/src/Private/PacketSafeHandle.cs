/*
 * Owns one AVPacket created through CreatePacket with av_packet_alloc, and releases it when
 * disposed or finalized. The handle is passed out by reference for FFmpeg calls.
 */
using FFmpeg.AutoGen;
using System;

namespace Telvonex.FfmpegMediaStreaming.Private
{
    internal unsafe class PacketSafeHandle : IDisposable
    {
        private AVPacket* handle;

        private PacketSafeHandle(AVPacket* handle)
        {
            this.handle = handle;
        }
        ~PacketSafeHandle()
        {
            this.Dispose(false);
        }

        private bool IsInvalid => handle == null;

        public static PacketSafeHandle CreatePacket()
        {
            return new PacketSafeHandle(Allocate());
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passing the field by reference lets callers hand its address to FFmpeg functions or
        /// replace the stored packet, which Dispose then frees.
        /// </summary>
        public ref AVPacket* DangerousGetHandle() => ref handle;

        protected virtual void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
        }

        private static AVPacket* Allocate() => ffmpeg.av_packet_alloc();

        private void ReleaseUnmanagedResources()
        {
            if (!IsInvalid)
            {
                // av_packet_free takes the pointer's address and sets it to null, so the field is
                // pinned here and a repeated Dispose finds IsInvalid true.
                fixed (AVPacket** packet = &handle)
                {
                    ffmpeg.av_packet_free(packet);
                }
            }
        }
    }
}
