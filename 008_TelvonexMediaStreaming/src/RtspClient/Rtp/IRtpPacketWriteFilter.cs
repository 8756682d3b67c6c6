/*
 * Defines a filter contract for writing RTP packets, one per call.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal interface IRtpPacketWriteFilter : IWriteFilter, IBaseFilter
    {
        void Write(RtpPacket rtpPacket);
    }
}
