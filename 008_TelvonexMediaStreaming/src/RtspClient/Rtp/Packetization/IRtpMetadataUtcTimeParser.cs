/*
 * Extracts a UTC time from RTP packet data, returning null when it yields none.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal interface IRtpMetadataUtcTimeParser
{
    DateTime? ParseUtcTime(ByteArraySpan rtpPacketData);
}
