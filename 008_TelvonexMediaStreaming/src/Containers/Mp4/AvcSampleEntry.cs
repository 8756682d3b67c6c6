/*
 * Represents an AVC visual sample entry: the sample entry and visual fields handled by
 * VisualSampleEntry, plus a mandatory AVC configuration box and an optional pixel aspect ratio
 * box. Size and Serialize append the configuration box after whatever the base class writes.
 * Deserialize walks the child boxes after the fixed fields and keeps the configuration and aspect
 * ratio boxes. It skips three other known types, and it throws for any other box type or when no
 * configuration box was found.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    internal class AvcSampleEntry : VisualSampleEntry
    {
        /// <summary>
        /// Wraps the data reference index and the dimensions in their field objects, so both
        /// construction paths share the private constructor's checks.
        /// </summary>
        public AvcSampleEntry(ushort dataReferenceIndex, ushort width, ushort height, AvcConfigurationBox avcConfigurationBox, PixelAspectRatioBox pixelAspectRatioBox = null)
            : this(
                new SampleEntryFields(dataReferenceIndex),
                new VisualSampleEntryFields(width, height),
                avcConfigurationBox,
                pixelAspectRatioBox)
        {
        }

        private AvcSampleEntry(
            SampleEntryFields sampleEntryFields,
            VisualSampleEntryFields visualSampleEntryFields,
            AvcConfigurationBox avcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox)
            : base(sampleEntryFields, visualSampleEntryFields, pixelAspectRatioBox)
        {
            Parameter.RequiresNotNull(sampleEntryFields);
            Parameter.RequiresNotNull(visualSampleEntryFields);
            Parameter.RequiresNotNull(avcConfigurationBox);

            this.AvcConfigurationBox = avcConfigurationBox;
        }

        public AvcConfigurationBox AvcConfigurationBox { get; }
        /// <summary>
        /// Must stay in step with Serialize, which writes the configuration box right after the
        /// base content.
        /// </summary>
        public override ulong Size => base.Size + this.AvcConfigurationBox.Size;
        public override BoxType Type => BoxType.AvcSampleType;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.AvcConfigurationBox.Serialize(target);
        }

        public static AvcSampleEntry Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);

            var sampleEntryFields = SampleEntryFields.Deserialize(reader);
            var visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);

            AvcConfigurationBox avcConfigurationBox = null;
            PixelAspectRatioBox pixelAspectRatioBox = null;
            // Each child box is a header followed by BoxSize - FieldsSize content bytes, read as
            // one span before its type is examined, so skipped types still advance the reader. If
            // a type appears twice, the later box replaces the earlier one.
            while (reader.RemainingBytes > 0)
            {
                var baseBoxFields = BaseBoxFields.Deserialize(reader);
                var boxContent = reader.Read((uint)(baseBoxFields.BoxSize - baseBoxFields.FieldsSize));
                switch (baseBoxFields.Type)
                {
                    case BoxType.AvcDecoderConfigurationType:
                        avcConfigurationBox = AvcConfigurationBox.Deserialize(boxContent);
                        break;
                    case BoxType.PixelAspectRatioType:
                        pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(boxContent);
                        break;
                    // These three types are consumed without being stored on the entry, so
                    // Serialize writes none of them back.
                    case BoxType.Chrm:
                        break;
                    case BoxType.FieldHandlingType:
                        break;
                    case BoxType.ColorParametersType:
                        break;
                    default:
                        throw new MediaException($"Unknown BoxType: {baseBoxFields.Type}");
                }
            }

            ThrowIfMissingBox(avcConfigurationBox, BoxType.AvcDecoderConfigurationType);

            return new AvcSampleEntry(sampleEntryFields, visualSampleEntryFields, avcConfigurationBox, pixelAspectRatioBox);
        }
    }
}
