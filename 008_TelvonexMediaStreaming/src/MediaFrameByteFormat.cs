/*
 * Converts media frames to and from the 16-byte header plus data layout. Serialize joins a fresh
 * header and the frame's own data span into one span. Deserialize pulls the header from a data
 * provider, then exactly the number of bytes the header names. ParseMediaDataLength and
 * ParseMediaFrame let callers that read the header themselves do the same thing in two steps.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming;

/// <summary>
/// The media frame wire format, big-endian: major format (1 byte), frame type (1), flags (1,
/// bit 0 = pre-roll), digital signature validity (1), start time in ticks (8, UTC), data length
/// (4); then the data.
/// </summary>
internal class MediaFrameByteFormat : IMediaFrameByteFormat
{
    private const uint HeaderSize = 16;

    public uint NumberHeaderBytes => HeaderSize;

    public DataSpan Serialize(MediaFrame mediaFrame)
    {
        var header = new byte[HeaderSize];
        header[0] = (byte)mediaFrame.MajorFormat;
        header[1] = (byte)mediaFrame.FrameType;
        header[2] = (byte)(mediaFrame.PreRoll ? 1 : 0);
        header[3] = (byte)mediaFrame.DigitalSignatureValidity;
        // The start time's Kind is not stored, and ParseMediaFrame always reads it back as UTC.
        WriteBigEndian(header, 4, (ulong)mediaFrame.StartTime.Ticks, 8);
        WriteBigEndian(header, 12, mediaFrame.Data.Length, 4);
        return new DataSpan(new[] { new DataSpan(header), mediaFrame.Data });
    }

    public MediaFrame Deserialize(ProvideDataSpan dataProvider)
    {
        var header = dataProvider(HeaderSize).ToByteArray();
        var length = ParseMediaDataLength(header);
        // A zero length skips the second provider call and uses an empty array instead.
        var data = length == 0 ? Array.Empty<byte>() : dataProvider(length).ToByteArray();
        return ParseMediaFrame(header, data);
    }

    public uint ParseMediaDataLength(byte[] header)
    {
        ThrowIfInvalidHeader(header);
        return (uint)ReadBigEndian(header, 12, 4);
    }

    public MediaFrame ParseMediaFrame(byte[] header, byte[] mediaData)
    {
        ThrowIfInvalidHeader(header);
        // The data must be exactly the length the header names, or parsing throws
        // ParseMediaException.
        if (mediaData.Length != ParseMediaDataLength(header))
        {
            throw new ParseMediaException($"Media frame data of {mediaData.Length} bytes, header says {ParseMediaDataLength(header)}.");
        }

        var majorFormat = (MajorFormat)header[0];
        if (!Enum.IsDefined(majorFormat))
        {
            throw new ParseMediaException($"Unknown major format in media frame header: {header[0]}.");
        }

        var startTime = new DateTime((long)ReadBigEndian(header, 4, 8), DateTimeKind.Utc);
        // The pre-roll flag is bit 0 of byte 2, and any other bits in that byte are ignored.
        return new MediaFrame(majorFormat, (FrameType)header[1], (header[2] & 1) != 0, startTime, mediaData, (DigitalSignatureValidity)header[3]);
    }

    private static void ThrowIfInvalidHeader(byte[] header)
    {
        if (header == null || header.Length != HeaderSize)
        {
            throw new ParseMediaException($"A media frame header is {HeaderSize} bytes, found {header?.Length ?? 0}.");
        }
    }

    private static void WriteBigEndian(byte[] target, int offset, ulong value, int size)
    {
        // Writes from the last byte backwards, taking the low byte at each step; for example, 1000
        // in 4 bytes gives 00 00 03 E8.
        for (var i = size - 1; i >= 0; i--)
        {
            target[offset + i] = (byte)value;
            value >>= 8;
        }
    }

    private static ulong ReadBigEndian(byte[] source, int offset, int size)
    {
        ulong value = 0;
        for (var i = 0; i < size; i++)
        {
            // Each step shifts the value left one byte and adds the next byte, so 00 00 03 E8
            // reads back as 1000.
            value = value << 8 | source[offset + i];
        }

        return value;
    }
}
