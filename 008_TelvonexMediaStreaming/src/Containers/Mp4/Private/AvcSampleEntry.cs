/*
 * Models an H.264 visual sample entry: the shared sample entry and visual fields, a required
 * decoder configuration box and an optional pixel aspect ratio box. Writing emits the base fields
 * first and then the configuration box, and Size sums the same parts. Reading parses the two field
 * groups in order, then walks the remaining bytes as child boxes, keeping the two it models and
 * dropping a few others.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    using global::System;
    using MediaExceptions;
    using Telvonex.Core.Contracts;
    using Serialization;

    internal class AvcSampleEntry : VisualSampleEntry
    {
        /// <summary>
        /// Builds the field objects from plain values and chains to the private constructor, so the
        /// null checks there apply on this path too.
        /// </summary>
        public AvcSampleEntry(
            ushort dataReferenceIndex,
            ushort width,
            ushort height,
            AvcConfigurationBox avcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox = null)
            : this(
                new SampleEntryFields(dataReferenceIndex),
                new VisualSampleEntryFields(width, height),
                avcConfigurationBox,
                pixelAspectRatioBox) { }

        private AvcSampleEntry(
            SampleEntryFields sampleEntryFields,
            VisualSampleEntryFields visualSampleEntryFields,
            AvcConfigurationBox avcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox
        )
            : base(
                sampleEntryFields,
                visualSampleEntryFields,
                pixelAspectRatioBox)
        {
            Parameter.RequiresNotNull(sampleEntryFields, nameof(sampleEntryFields));
            Parameter.RequiresNotNull(visualSampleEntryFields, nameof(visualSampleEntryFields));
            Parameter.RequiresNotNull(avcConfigurationBox, nameof(avcConfigurationBox));
            this.AvcConfigurationBox = avcConfigurationBox;
        }

        public AvcConfigurationBox AvcConfigurationBox { get; }
        public override UInt64 Size => base.Size + this.AvcConfigurationBox.Size;
        public override BoxType Type => BoxType.AvcSampleType;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.AvcConfigurationBox.Serialize(target);
        }

        public static new AvcSampleEntry Deserialize(ByteArraySpan source)
        {
            ByteSequenceReader sourceStream = new ByteSequenceReader(source);

            SampleEntryFields sampleEntryFields = SampleEntryFields.Deserialize(sourceStream);
            VisualSampleEntryFields visualSampleEntryFields = VisualSampleEntryFields.Deserialize(sourceStream);

            AvcConfigurationBox avcConfigurationBox = null;
            PixelAspectRatioBox pixelAspectRatioBox = null;

            // Each pass consumes one child box: a header, then a payload of BoxSize minus
            // FieldsSize bytes. A box with BoxSize 40 and FieldsSize 8 yields a 32-byte payload. A
            // later box of the same type replaces an earlier one.
            while (sourceStream.RemainingBytes > 0)
            {
                BaseBoxFields fields = BaseBoxFields.Deserialize(sourceStream);
                ByteArraySpan payload = sourceStream.Read((uint)(fields.BoxSize - fields.FieldsSize));

                switch (fields.Type)
                {
                    case BoxType.AvcDecoderConfigurationType:
                        avcConfigurationBox = AvcConfigurationBox.Deserialize(payload);
                        break;
                    // Chroma, color parameter and field handling boxes are consumed but not kept,
                    // so a parsed entry serializes without them.
                    case BoxType.Chrm:
                        break;
                    case BoxType.PixelAspectRatioType:
                        pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(payload);
                        break;
                    case BoxType.ColorParametersType:
                        break;
                    case BoxType.FieldHandlingType:
                        break;
                    default:
                        throw new GeneralMediaException($"Unknown BoxType: {fields.Type}");
                }
            }

            // Without a decoder configuration box the entry is rejected, and the private
            // constructor's null check would also fail.
            ThrowIfMissingBox(avcConfigurationBox, BoxType.AvcDecoderConfigurationType);

            return new AvcSampleEntry(
                sampleEntryFields,
                visualSampleEntryFields,
                avcConfigurationBox,
                pixelAspectRatioBox);
        }
    }
}
