/*
 * Wraps an H.265 decoder configuration record as an MP4 child box, and Size, Serialize and
 * Deserialize defer to the record after the base box handling.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    using global::System;
    using Telvonex.Core.Contracts;
    using Codecs.H265;
    using Serialization;

    internal class HevcConfigurationBox : BaseBox
    {
        public HevcConfigurationBox(
            HevcDecoderConfigurationRecord hevcDecoderConfigurationRecord)
        {
            this.HevcDecoderConfigurationRecord = hevcDecoderConfigurationRecord;
        }

        /// <summary>
        /// Size adds the record's bytes to the base size, matching Serialize's base-then-record
        /// write order.
        /// </summary>
        public override UInt64 Size => base.Size + this.HevcDecoderConfigurationRecord.Size;

        public override BoxType Type => BoxType.HevcDecoderConfigurationType;

        public HevcDecoderConfigurationRecord HevcDecoderConfigurationRecord { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.HevcDecoderConfigurationRecord.Serialize(target);
        }

        /// <summary>
        /// Parses the whole header-stripped payload as the record.
        /// </summary>
        public static new HevcConfigurationBox Deserialize(ByteArraySpan source)
        {
            return new HevcConfigurationBox(
                HevcDecoderConfigurationRecord.Deserialize(source));
        }
    }
}
