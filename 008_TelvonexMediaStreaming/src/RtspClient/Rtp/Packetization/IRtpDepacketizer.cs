/*
 * Filter that takes RTP packets and also exposes its RTP time converter.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal interface IRtpDepacketizer : IWriteFilter<RtpPacket>
{
    IRtpTimeConverter TimeConverter { get; }
}
