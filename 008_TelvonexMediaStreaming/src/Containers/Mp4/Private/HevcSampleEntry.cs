/*
 * Models an H.265 visual sample entry holding the shared sample entry and visual fields, a decoder
 * configuration box and an optional pixel aspect ratio box. Serialization writes the base fields
 * and then the configuration box, matching the sum in Size. Parsing reads the two field groups in
 * order, then loops over child boxes until the bytes run out, accepting only the configuration and
 * pixel aspect ratio types.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    using global::System;
    using MediaExceptions;
    using Telvonex.Core.Contracts;
    using Serialization;

    internal class HevcSampleEntry : VisualSampleEntry
    {
        /// <summary>
        /// Turns plain values into field objects and hands them straight to the base constructor
        /// rather than to the private one.
        /// </summary>
        public HevcSampleEntry(
            ushort dataReferenceIndex,
            ushort width,
            ushort height,
            HevcConfigurationBox hevcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox = null)
            : base(
                new SampleEntryFields(dataReferenceIndex),
                new VisualSampleEntryFields(width, height),
                pixelAspectRatioBox)
        {
            this.HevcConfigurationBox = hevcConfigurationBox;
        }

        /// <summary>
        /// Used by Deserialize, and requires the configuration box, which Size and Serialize
        /// dereference.
        /// </summary>
        private HevcSampleEntry(
            SampleEntryFields sampleEntryFields,
            VisualSampleEntryFields visualSampleEntryFields,
            HevcConfigurationBox hevcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox
        )
            : base(
                sampleEntryFields,
                visualSampleEntryFields,
                pixelAspectRatioBox)
        {
            Parameter.RequiresNotNull(hevcConfigurationBox, nameof(hevcConfigurationBox));
            this.HevcConfigurationBox = hevcConfigurationBox;
        }

        public HevcConfigurationBox HevcConfigurationBox { get; }
        public override UInt64 Size => base.Size + this.HevcConfigurationBox.Size;
        public override BoxType Type => BoxType.HevcSampleType;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.HevcConfigurationBox.Serialize(target);
        }

        public static new HevcSampleEntry Deserialize(ByteArraySpan source)
        {
            ByteSequenceReader sourceStream = new ByteSequenceReader(source);

            SampleEntryFields sampleEntryFields = SampleEntryFields.Deserialize(sourceStream);
            VisualSampleEntryFields visualSampleEntryFields = VisualSampleEntryFields.Deserialize(sourceStream);

            HevcConfigurationBox hevcConfigurationBox = null;
            PixelAspectRatioBox pixelAspectRatioBox = null;

            // Each child box is a header followed by BoxSize minus FieldsSize payload bytes, read
            // as one slice. A second box of a known type overwrites the first.
            while (sourceStream.RemainingBytes > 0)
            {
                BaseBoxFields fields = BaseBoxFields.Deserialize(sourceStream);
                ByteArraySpan payload = sourceStream.Read((uint) (fields.BoxSize - fields.FieldsSize));

                switch (fields.Type)
                {
                    case BoxType.HevcDecoderConfigurationType:
                        hevcConfigurationBox = HevcConfigurationBox.Deserialize(payload);
                        break;
                    case BoxType.PixelAspectRatioType:
                        pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(payload);
                        break;
                    // Any other child type, including those the H.264 reader skips, stops the
                    // parse with an exception.
                    default:
                        throw new GeneralMediaException($"Unknown BoxType: {fields.Type}");
                }
            }

            ThrowIfMissingBox(hevcConfigurationBox, BoxType.HevcDecoderConfigurationType);

            return new HevcSampleEntry(
                sampleEntryFields,
                visualSampleEntryFields,
                hevcConfigurationBox,
                pixelAspectRatioBox);
        }
    }
}
