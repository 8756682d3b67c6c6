namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

using System;
using Telvonex.MediaStreaming.MediaExceptions;

/// <summary>
/// Represents an RTP header extension.
/// </summary>
internal class RtpExtensionHeader
{
    /// <summary>
    /// The length of the fixed part of the RTP extension header in octets.
    /// </summary>
    private const int FixedHeaderLengthInBytes = 4;

    /// <summary>
    /// The number of bytes in each RTP header extension table row.
    /// </summary>
    private const int NumberOfBytesInExtensionTableRow = 4;

    /// <summary>
    /// The length of the "Defined By Profile" field in octets.
    /// </summary>
    private const int DefinedByProfileFieldLength = 2;

    /// <summary>
    /// Represents the "Defined By Profile" field.
    /// </summary>
    private readonly uint definedByProfile;

    /// <summary>
    /// The RTP header extension length in number of 32 bit words excluding the fixed part.
    /// </summary>
    private readonly uint length;

    /// <summary>
    /// Initializes a new instance of the <see cref="RtpExtensionHeader"/> class.
    /// </summary>
    private RtpExtensionHeader(uint definedByProfile, uint length)
    {
        this.definedByProfile = definedByProfile;
        this.length = length;
    }

    /// <summary>
    /// Gets the "Defined By Profile" field.
    /// </summary>
    public uint DefinedByProfile => this.definedByProfile;

    /// <summary>
    /// Set only by Parse, and always to a new array owned by this instance. It is empty when the
    /// length field is zero.
    /// </summary>
    public byte[] ExtensionPayload { get; private set; }

    /// <summary>
    /// Gets the total header length in number of bytes.
    /// </summary>
    public uint GetTotalHeaderLength()
    {
        return FixedHeaderLengthInBytes + this.GetPayloadLength();
    }

    /// <summary>
    /// Parses RTP header extension from byte array.
    /// </summary>
    /// <param name="data">Array of bytes to parse header from.</param>
    /// <param name="extensionHeaderStartIndex">Index where the header extension begins.</param>
    public static RtpExtensionHeader Parse(byte[] data, uint extensionHeaderStartIndex)
    {
        // The fixed four bytes must be in range before either 16-bit field is read.
        if (extensionHeaderStartIndex + FixedHeaderLengthInBytes > data.Length)
        {
            throw new RtpMediaException($"Invalid data length ({data.Length}) when RTP extension header is present.");
        }

        ushort definedByProfile = BitManipulator.BigEndianToUInt16(data, extensionHeaderStartIndex);
        uint length = BitManipulator.BigEndianToUInt16(data, extensionHeaderStartIndex + DefinedByProfileFieldLength);
        var extensionHeader = new RtpExtensionHeader(definedByProfile, length);

        // Length counts 32-bit words after the fixed part, so a length of 3 gives a 12-byte
        // payload and a total of 16 bytes. The 16-bit field caps the payload at 65535 * 4 = 262140
        // bytes, so the uint product cannot overflow.
        uint payloadLength = extensionHeader.GetPayloadLength();
        uint headerExtensionLength = extensionHeaderStartIndex + FixedHeaderLengthInBytes + payloadLength;
        // The declared payload must fit inside the packet, or the copy below would run past the
        // end of data.
        if (headerExtensionLength > data.Length)
        {
            throw new RtpMediaException(
                $"Data length ({data.Length}) is less then RTP header and extension header payload length ({headerExtensionLength})."
            );
        }

        var payload = new byte[payloadLength];

        uint payloadStartIndex = FixedHeaderLengthInBytes + extensionHeaderStartIndex;

        // The payload starts right after the profile and length fields.
        Array.Copy(data, payloadStartIndex, payload, 0u, payloadLength);
        extensionHeader.ExtensionPayload = payload;

        return extensionHeader;
    }

    /// <summary>
    /// Gets the header extension length in number of bytes excluding the fixed part.
    /// </summary>
    private uint GetPayloadLength()
    {
        return this.length * NumberOfBytesInExtensionTableRow;
    }
}
