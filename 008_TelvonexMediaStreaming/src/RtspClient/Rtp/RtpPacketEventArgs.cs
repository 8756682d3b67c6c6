using System;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// Carries one RTP packet to event handlers; the packet is stored as passed, null included.
    /// </summary>
    class RtpPacketEventArgs : EventArgs
    {
        private readonly RtpPacket rtpPacket;

        public RtpPacketEventArgs(RtpPacket rtpPacket)
        {
            this.rtpPacket = rtpPacket;
        }

        /// <summary>
        /// Gets the <see cref="RtpPacket"/>.
        /// </summary>
        /// <value>
        /// The RTP packet.
        /// </value>
        public RtpPacket RtpPacket
        {
            get { return rtpPacket; }
        }
    }
}
