/*
 * Wraps the shared packet for a single read: it converts implicitly to AVPacket*, and disposing it
 * unreferences the packet's data without freeing the handle.
 */
using System;
using FFmpeg.AutoGen;

namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal readonly struct PacketReference : IDisposable
	{
		private readonly PacketSafeHandle packet;

		public PacketReference(PacketSafeHandle packet)
		{
			this.packet = packet;
		}

		public static unsafe implicit operator AVPacket*(PacketReference pr) => pr.packet.DangerousGetHandle();

		/// <summary>
		/// Unreferencing clears the packet so the next av_read_frame can fill the same handle.
		/// </summary>
		public unsafe void Dispose()
		{
			// Force ffmpeg to make the packet reusable again
			ffmpeg.av_packet_unref(packet.DangerousGetHandle());
		}
	}
}
