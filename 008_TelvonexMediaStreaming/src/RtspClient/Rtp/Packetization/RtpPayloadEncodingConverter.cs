namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

using System;

/// <summary>
/// Display names for payload encodings, used as an extension method on the enum.
/// </summary>
internal static class RtpPayloadEncodingConverter
{
    /// <summary>
    /// Converts the RTP payload encoding into its corresponding text string.
    /// </summary>
    /// <param name="rtpPayloadEncoding">The RTP payload encoding to convert.</param>
    /// <returns>A text string corresponding to the RTP payload encoding.</returns>
    public static string ToText(this RtpPayloadEncoding rtpPayloadEncoding)
    {
        // Every supported encoding needs its own case here. An unmapped value throws
        // ArgumentException rather than returning a fallback name, so adding an enum member
        // without a case makes this call fail.
        return rtpPayloadEncoding switch
        {
            RtpPayloadEncoding.H264Video => "H.264 Video",
            RtpPayloadEncoding.H265Video => "H.265 Video",
            RtpPayloadEncoding.JpegVideo => "JPEG Video",
            RtpPayloadEncoding.Mpeg4AudioVisual => "MPEG-4 Audio/Visual",
            RtpPayloadEncoding.Mpeg4Elementary => "MPEG-4 Elementary",
            RtpPayloadEncoding.Pcmu => "PCMU",
            RtpPayloadEncoding.Pcma => "PCMA",
            RtpPayloadEncoding.G726Rate24 => "G.726 24 kbit/s",
            RtpPayloadEncoding.G726Rate32 => "G.726 32 kbit/s",
            RtpPayloadEncoding.Metadata => "Metadata",
            RtpPayloadEncoding.Av1 => "Av1 Video",
            _ => throw new ArgumentException("Unknown RTP payload encoding: " + rtpPayloadEncoding, nameof(rtpPayloadEncoding)),
        };
    }
}
