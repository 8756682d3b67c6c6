/*
 * Writes an MP4 video media header box with version 0 and flags 1, whose body beyond the base is a
 * zero graphics mode and three zero opcolor words, 8 bytes in all.
 */
using System;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class VideoMediaHeaderBox : GenericMediaHeaderBox
    {
        public VideoMediaHeaderBox()
            : base(0, 1u)
        {
        }

        public override ulong Size => base.Size +
                                      sizeof(ushort) + // graphics mode
                                      3*sizeof(ushort); // opcolor

        public override BoxType Type => BoxType.VideoMediaHeaderType;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // graphics mode = 0
            BigEndianSerializer.Serialize((ushort)0, target);

            // opcolor - 3 words
            for (int i = 0; i < 3; i++)
            {
                BigEndianSerializer.Serialize((ushort)0, target);
            }
        }

        /// <summary>
        /// Invokes dataProvider for dataSize bytes and ignores them; the returned box is always the
        /// default one, so reserializing writes zeros whatever was read.
        /// </summary>
        public static VideoMediaHeaderBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            // Disregard content
            dataProvider.Invoke(dataSize);
            return new VideoMediaHeaderBox();
        }
    }
}
