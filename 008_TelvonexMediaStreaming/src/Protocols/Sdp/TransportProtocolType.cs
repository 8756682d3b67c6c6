/*
 * Transport protocols an SDP media line can name: plain UDP or RTP profiles.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp;

internal enum TransportProtocolType
{
    Udp,
    RtpAvp,
    RtpSAvp
}
