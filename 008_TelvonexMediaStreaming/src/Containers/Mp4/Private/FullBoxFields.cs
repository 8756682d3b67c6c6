/*
 * Holds a full box's version and flags and packs them into one big-endian 32-bit word, with the
 * version in the top byte and the flags in the low 24 bits. The ThrowIf methods let box parsers
 * reject versions or flags they do not handle.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class FullBoxFields
{
    public FullBoxFields(byte version, uint flags)
    {
        Version = version;
        Flags = flags;
    }

    public byte Version { get; }
    public uint Flags { get; }

    public void Serialize(ByteSequenceWriter target)
    {
        uint versionAndFlags = ((uint)Version << 24) | Flags;
        BigEndianSerializer.Serialize(versionAndFlags, target);
    }

    public static FullBoxFields Deserialize(ByteSequenceReader byteSequenceReader)
    {
        var versionAndFlags = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
        // For example, the word 0x01000005 splits into version 1 and flags 5; the mask drops the
        // version byte from the flags.
        var version = (byte)(versionAndFlags >> 24);
        var flags = versionAndFlags & 0x00FFFFFF;
        return new FullBoxFields(version, flags);
    }

    public void ThrowIfInvalidBoxVersion(byte expectedVersion)
    {
        if (Version != expectedVersion)
        {
            var exceptionMessage = $"Unsupported box version: {Version}";
            throw new GeneralMediaException(exceptionMessage);
        }
    }

    public void ThrowIfInvalidBoxFlags(uint expectedFlags)
    {
        if (Flags != expectedFlags)
        {
            var exceptionMessage = $"Unsupported box flags: {Flags}";
            throw new GeneralMediaException(exceptionMessage);
        }
    }
}
