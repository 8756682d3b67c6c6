/*
 * Base for outgoing RTCP packets: a subclass supplies the report count, packet type and payload,
 * and ToByteArray prepends the 4-byte common header.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal abstract class RtcpReceiverPacket
{
    public static readonly byte ReceiverReportType = 201;
    public static readonly byte SourceDescriptionType = 202;

    protected const int SizeOfInt32 = 4;

    private const int RtcpHeaderLength = 4;
    private const byte FirstByte = 128;

    public abstract byte ReportCount { get; }
    public abstract byte PacketType { get; }
    
    public byte[] ToByteArray()
    {
        Asserter.Requires(ReportCount < 32, $"{nameof(ReportCount)} must be less than 32.");

        byte[] payloadBytes = GetPayload();
        // The payload is expected to be a whole number of 32-bit words; integer division drops any
        // remainder.
        int payloadLength = payloadBytes.Length / SizeOfInt32;

        Asserter.Requires(
            payloadLength < 65536,
            "Packet may not consist of more than 65536 32-bit words.");

        byte[] result = new byte[RtcpHeaderLength + payloadBytes.Length];

        // 128 sets version 2 in the top two bits with padding clear, and the count (below 32)
        // fills the low five bits; a count of 1 gives 129.
        result[0] = (byte)(FirstByte + ReportCount);
        result[1] = PacketType;
        // The header is one word, so the payload word count equals the total length in words minus
        // one, matching the parser's +1.
        result[2] = (byte)(payloadLength >> 8);
        result[3] = (byte)payloadLength;
        payloadBytes.CopyTo(result, RtcpHeaderLength);

        return result;
    }

    protected abstract byte[] GetPayload();
}
