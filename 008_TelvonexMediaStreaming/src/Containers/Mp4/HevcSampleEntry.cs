/*
 * Represents a visual sample entry for HEVC video that carries a required decoder configuration
 * box and an optional pixel aspect ratio box. Serialize writes the base visual sample entry and
 * then the configuration box, and Size adds that box's size to the base size. Deserialize reads
 * the common sample entry fields and the fixed visual fields, then scans the remaining bytes as
 * child boxes.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal class HevcSampleEntry : VisualSampleEntry {
        public HevcSampleEntry(
            ushort dataReferenceIndex,
            ushort width,
            ushort height,
            HevcConfigurationBox hevcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox = null)
            : base(
                new SampleEntryFields(dataReferenceIndex),
                new VisualSampleEntryFields(width, height),
                pixelAspectRatioBox) {
            HevcConfigurationBox = hevcConfigurationBox;
        }

        private HevcSampleEntry(
            SampleEntryFields sampleEntryFields,
            VisualSampleEntryFields visualSampleEntryFields,
            HevcConfigurationBox hevcConfigurationBox,
            PixelAspectRatioBox pixelAspectRatioBox)
            : base(
                  sampleEntryFields,
                  visualSampleEntryFields,
                  pixelAspectRatioBox) {
            Parameter.RequiresNotNull(hevcConfigurationBox, nameof(hevcConfigurationBox));
            HevcConfigurationBox = hevcConfigurationBox;
        }

        public HevcConfigurationBox HevcConfigurationBox { get; }

        public override ulong Size => base.Size + HevcConfigurationBox.Size;
        public override BoxType Type => BoxType.HevcSampleType;

        public override void Serialize(ByteSequenceWriter target) {
            base.Serialize(target);
            HevcConfigurationBox.Serialize(target);
        }

        public static HevcSampleEntry Deserialize(ByteArraySpan source) {
            var reader = new ByteSequenceReader(source);

            var sampleEntryFields = SampleEntryFields.Deserialize(reader);
            var visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);

            HevcConfigurationBox hevcConfigurationBox = null;
            PixelAspectRatioBox pixelAspectRatioBox = null;
            
            while (reader.RemainingBytes > 0) {
                var baseBoxFields = BaseBoxFields.Deserialize(reader);
                // The length of each child's payload is its box size minus its header size. The
                // whole payload is consumed whether or not the type is decoded, which keeps the
                // reader on the next box header.
                var data = reader.Read((uint)(baseBoxFields.BoxSize - baseBoxFields.FieldsSize));

                switch (baseBoxFields.Type) {
                    case BoxType.HevcDecoderConfigurationType:
                        hevcConfigurationBox = HevcConfigurationBox.Deserialize(data);
                        break;
                    case BoxType.PixelAspectRatioType:
                        pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(data);
                        break;
                    // These three box types are read and dropped, so they are not written back;
                    // any other unlisted type throws.
                    case BoxType.Chrm:
                    case BoxType.ColorParametersType:
                    case BoxType.FieldHandlingType:
                        break;
                    default:
                        throw new MediaException($"Unknown BoxType: {baseBoxFields.Type}");
                }
            }

            // The pixel aspect ratio box may be absent and then stays null, but a missing
            // configuration box fails here; if a box is repeated, the last one read is kept.
            ThrowIfMissingBox(hevcConfigurationBox, BoxType.HevcDecoderConfigurationType);

            return new HevcSampleEntry(sampleEntryFields, visualSampleEntryFields, hevcConfigurationBox, pixelAspectRatioBox);
        }
    }
}
