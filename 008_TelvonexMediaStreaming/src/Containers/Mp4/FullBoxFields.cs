/*
 * Holds a full box version and flags and packs them into one big-endian 32-bit word. It also
 * provides the checks parsers use to reject unexpected values.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Serialization;

    internal class FullBoxFields
    {
        public FullBoxFields(byte version, uint flags)
        {
            this.Version = version;
            this.Flags = flags;
        }

        public byte Version { get; }
        public uint Flags { get; }

        public void Serialize(ByteSequenceWriter target)
        {
            // The version goes in the top byte and the flags in the low 24 bits: version 1 with
            // flags 1 gives 0x01000001.
            uint versionAndFlags = (uint)this.Version << 24
                | this.Flags;
            BigEndianSerializer.Serialize(versionAndFlags, target);
        }

        public static FullBoxFields Deserialize(ByteSequenceReader byteSequenceReader)
        {
            // Reverses the packing: 0x01000001 gives version 1 and flags 1.
            uint versionAndFlags = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            byte version = (byte)(versionAndFlags >> 24);
            uint flags = versionAndFlags & 0xFFFFFF;

            return new FullBoxFields(version, flags);
        }

        public void ThrowIfInvalidBoxVersion(byte expectedVersion)
        {
            if (this.Version != expectedVersion)
            {
                throw new MediaException("Unsupported box version: {0}", this.Version);
            }
        }

        /// <summary>
        /// Compares for exact equality, so any extra flag bit fails with MediaException.
        /// </summary>
        public void ThrowIfInvalidBoxFlags(uint expectedFlags)
        {
            if (this.Flags != expectedFlags)
            {
                throw new MediaException("Unsupported box flags: {0}", this.Flags);
            }
        }
    }
}
