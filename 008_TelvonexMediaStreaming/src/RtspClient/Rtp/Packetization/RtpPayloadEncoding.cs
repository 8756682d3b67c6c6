/*
 * RTP payload encodings handled: several video codecs, several audio codecs and metadata.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal enum RtpPayloadEncoding
{
    H264Video,
    H265Video,
    Mpeg4Elementary,
    Mpeg4AudioVisual,
    JpegVideo,
    Pcmu,
    Pcma,
    G726Rate24,
    G726Rate32,
    Metadata,
    Av1
}
