/*
 * Adds a version byte and 24-bit flags after the base header. Every full box is therefore four
 * bytes larger than a plain box and writes the packed version and flags word right after the
 * header.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Serialization;

    internal abstract class FullBox : BaseBox
    {
        private readonly FullBoxFields fullBoxFields;

        protected FullBox(byte version, uint flags)
            : this(new FullBoxFields(version, flags))
        {
        }

        protected FullBox(FullBoxFields fullBoxFields)
        {
            this.fullBoxFields = fullBoxFields;
        }

        public override ulong Size => base.Size
            + 1         // Version, one byte
            + 3;        // Flags, 24 bits

        public byte Version => this.fullBoxFields.Version;
        public uint Flags => this.fullBoxFields.Flags;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.fullBoxFields.Serialize(target);
        }

        /// <summary>
        /// Lets subclasses parse the version and flags word from their own content reader before
        /// reading their fields.
        /// </summary>
        protected static FullBoxFields ReadVersionAndFlags(ByteSequenceReader byteSequenceReader)
        {
            return FullBoxFields.Deserialize(byteSequenceReader);
        }
    }
}
