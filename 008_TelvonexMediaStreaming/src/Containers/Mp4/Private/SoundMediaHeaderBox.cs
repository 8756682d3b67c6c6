/*
 * Writes and reads the sound media header box, whose body after the version and flags is a 2-byte
 * balance and 2 reserved bytes, both written as zero.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// The sound media header contains general presentation information, independent of the coding. 
    /// </summary>
    /// <inheritdoc/>
    internal class SoundMediaHeaderBox : GenericMediaHeaderBox
    {
        public SoundMediaHeaderBox() : base(version: 0, flags: 0)
        {
        }

        public override ulong Size => base.Size + 2 /*balance*/ + 2 /*reserved*/;

        public override BoxType Type => BoxType.SoundMediaHeaderType;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            BigEndianSerializer.Serialize((ushort)0, target); // Balance;
            BigEndianSerializer.Serialize((ushort)0, target); // Reserved;
        }

        /// <summary>
        /// The payload is pulled from the provider only to move past it; its contents are
        /// discarded, so a box read here always has version 0, flags 0 and zero balance.
        /// </summary>
        public static SoundMediaHeaderBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            _ = dataProvider(dataSize);
            return new SoundMediaHeaderBox();
        }
    }
}
