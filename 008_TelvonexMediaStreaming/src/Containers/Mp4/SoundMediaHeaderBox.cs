/*
 * Represents the sound media header box, whose body is four bytes after the base header: a 16-bit
 * balance and a 16-bit reserved value, both always written as zero.
 */
using System;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal class SoundMediaHeaderBox : GenericMediaHeaderBox {
        public SoundMediaHeaderBox()
            : base(0, 0) {
        }

        public override ulong Size => base.Size + 2 + 2;
        public override BoxType Type => BoxType.SoundMediaHeaderType;

        public override void Serialize(ByteSequenceWriter target) {
            base.Serialize(target);

            BigEndianSerializer.Serialize((ushort)0, target);               // balance.
            BigEndianSerializer.Serialize((ushort)0, target);               // reserved.
        }

        public static SoundMediaHeaderBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider) {
            // The payload is requested and then discarded, so any balance value in the source is
            // not kept.
            dataProvider(dataSize);
            return new SoundMediaHeaderBox();
        }
    }
}
