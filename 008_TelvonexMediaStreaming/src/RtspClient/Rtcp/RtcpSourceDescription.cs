/*
 * Serializes an RTCP source description packet from a map of source identifiers to item lists,
 * where each entry becomes one chunk.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtcpSourceDescription : RtcpReceiverPacket
{
    private readonly IDictionary<uint, IReadOnlyList<RtcpSourceDescriptionItem>> chunks;

    public RtcpSourceDescription(IDictionary<uint, IReadOnlyList<RtcpSourceDescriptionItem>> chunks)
    {
        Parameter.RequiresNotNull(chunks);
        // The chunk count becomes the 5-bit report count, so at most 31 chunks fit.
        Parameter.Requires(chunks.Keys.Count < 32, "The packet may not contain more than 31 chunks.");

        this.chunks = chunks;
    }

    public override byte ReportCount => (byte)chunks.Count;
    public override byte PacketType => SourceDescriptionType;

    protected override byte[] GetPayload()
    {
        const byte NullByte = 0;

        List<byte> bytes = new List<byte>();

        // Each chunk starts with a 4-byte source identifier followed by type, length and text for
        // each item.
        foreach (KeyValuePair<uint, IReadOnlyList<RtcpSourceDescriptionItem>> chunk in chunks)
        {
            bytes.AddRange(BitManipulator.GetBigEndianBytes(chunk.Key));

            foreach (RtcpSourceDescriptionItem item in chunk.Value)
            {
                bytes.Add(item.ItemType);
                bytes.Add(item.Length);
                bytes.AddRange(item.TextData);
            }

            // Each chunk ends with at least one zero byte; padding
            // is to the buffer total, which equals chunk alignment because every chunk starts
            // aligned.
            do
            {
                // A chunk of 4 + 2 + 10 = 16 bytes is already aligned, yet still receives four
                // zero bytes, giving 20.
                bytes.Add(NullByte);
            }
            while (bytes.Count % SizeOfInt32 != 0);
        }

        return bytes.ToArray();
    }
}
