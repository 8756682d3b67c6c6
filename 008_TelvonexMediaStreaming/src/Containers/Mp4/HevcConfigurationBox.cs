/*
 * Wraps an HEVC decoder configuration record as a box, so its size, type and bytes come from the
 * base box header plus the record.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Codecs.H265;
    using Telvonex.MediaStreaming.Serialization;

    internal class HevcConfigurationBox : BaseBox
    {
        public HevcConfigurationBox(HevcDecoderConfigurationRecord hevcDecoderConfigurationRecord)
        {
            this.HevcDecoderConfigurationRecord = hevcDecoderConfigurationRecord;
        }

        /// <summary>
        /// The total size is the base header length plus the record's own size.
        /// </summary>
        public override ulong Size => base.Size + this.HevcDecoderConfigurationRecord.Size;

        public override BoxType Type => BoxType.HevcDecoderConfigurationType;

        public HevcDecoderConfigurationRecord HevcDecoderConfigurationRecord { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            // The header is written first, and the record bytes follow it directly.
            base.Serialize(target);
            this.HevcDecoderConfigurationRecord.Serialize(target);
        }

        /// <summary>
        /// The whole source goes to the record parser, so it must begin at the record, after the
        /// box header.
        /// </summary>
        public static HevcConfigurationBox Deserialize(ByteArraySpan source)
        {
            var hevcDecoderConfigurationRecord = HevcDecoderConfigurationRecord.Deserialize(source);
            return new HevcConfigurationBox(hevcDecoderConfigurationRecord);
        }
    }
}
