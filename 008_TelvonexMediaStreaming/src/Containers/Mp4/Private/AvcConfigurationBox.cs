/*
 * Wraps an H.264 decoder configuration record as an MP4 child box, so size, serialization and
 * parsing pass through to the record after the base box handling.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    using global::System;
    using Telvonex.Core.Contracts;
    using Codecs.H264;
    using Serialization;

    internal class AvcConfigurationBox : BaseBox
    {
        public AvcConfigurationBox(
            AvcDecoderConfigurationRecord avcDecoderConfigurationRecord)
        {
            Parameter.RequiresNotNull(avcDecoderConfigurationRecord, nameof(avcDecoderConfigurationRecord));
            this.AvcDecoderConfigurationRecord = avcDecoderConfigurationRecord;
        }

        /// <summary>
        /// Size is the base size plus the record's bytes, matching Serialize, which writes the base
        /// first and then the record.
        /// </summary>
        public override UInt64 Size => base.Size + this.AvcDecoderConfigurationRecord.Size;

        public override BoxType Type => BoxType.AvcDecoderConfigurationType;

        public AvcDecoderConfigurationRecord AvcDecoderConfigurationRecord { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.AvcDecoderConfigurationRecord.Serialize(target);
        }
        
        /// <summary>
        /// The source is the payload after the box header, as sliced by the sample entry reader,
        /// and is handed whole to the record.
        /// </summary>
        public static new AvcConfigurationBox Deserialize(ByteArraySpan source)
        {
            return new AvcConfigurationBox(
                AvcDecoderConfigurationRecord.Deserialize(source));
        }
    }
}
