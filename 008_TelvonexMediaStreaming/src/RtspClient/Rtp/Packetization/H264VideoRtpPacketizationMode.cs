/*
 * H.264 RTP packetization modes, valued as the SDP packetization-mode parameter: 0 or 1.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal enum H264VideoRtpPacketizationMode
{
    SingleNalUnitMode = 0,
    NonInterleavedMode = 1
}
