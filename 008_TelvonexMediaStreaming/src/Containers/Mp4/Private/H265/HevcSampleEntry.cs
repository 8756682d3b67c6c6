/*
 * Models an HEVC visual sample entry in MP4: the common sample entry and visual fields, a required
 * HEVC configuration box and an optional pixel aspect ratio box. Size and Serialize both put the
 * configuration box after the base entry. Deserialize reads the fixed field groups first. It then
 * walks the child boxes until the reader is empty and keeps the configuration and aspect ratio
 * boxes. An unrecognised box type throws.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private.H265;

internal class HevcSampleEntry : VisualSampleEntry
{
    /// <summary>
    /// Builds both field groups from plain values and passes them straight to the base constructor.
    /// </summary>
    public HevcSampleEntry(
        ushort dataReferenceIndex,
        ushort width,
        ushort height,
        HevcConfigurationBox hevcConfigurationBox,
        PixelAspectRatioBox? pixelAspectRatioBox = null)
        : base(new(dataReferenceIndex), new(width, height), pixelAspectRatioBox)
    {
        HevcConfigurationBox = hevcConfigurationBox;
    }

    private HevcSampleEntry(
        SampleEntryFields sampleEntryFields,
        VisualSampleEntryFields visualSampleEntryFields,
        HevcConfigurationBox hevcConfigurationBox,
        PixelAspectRatioBox? pixelAspectRatioBox)
        : base(sampleEntryFields, visualSampleEntryFields, pixelAspectRatioBox)
    {
        Parameter.RequiresNotNull(hevcConfigurationBox);
        HevcConfigurationBox = hevcConfigurationBox;
    }

    public HevcConfigurationBox HevcConfigurationBox { get; }

    public override ulong Size => base.Size + HevcConfigurationBox.Size;

    public override BoxType Type => BoxType.HevcSampleType;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        HevcConfigurationBox.Serialize(target);
    }

    public static HevcSampleEntry Deserialize(ByteArraySpan source)
    {
        ByteSequenceReader reader = new(source);
        SampleEntryFields sampleEntryFields = SampleEntryFields.Deserialize(reader);
        VisualSampleEntryFields visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);
        HevcConfigurationBox? hevcConfigurationBox = null;
        PixelAspectRatioBox? pixelAspectRatioBox = null;

        while (reader.RemainingBytes > 0)
        {
            BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(reader);
            // The content size is the box size minus its header: a 40-byte box with an 8-byte
            // header yields 32 bytes. This keeps the reader aligned on the next box header.
            ByteArraySpan boxContentBytes = reader.Read((uint)(baseBoxFields.BoxSize - baseBoxFields.FieldsSize));

            switch (baseBoxFields.Type)
            {
                case BoxType.HevcDecoderConfigurationType:
                    // If several configuration boxes appear, only the last one is kept.
                    hevcConfigurationBox = HevcConfigurationBox.Deserialize(boxContentBytes);
                    break;
                case BoxType.PixelAspectRatioType:
                    pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(boxContentBytes);
                    break;
                // Like the AVC and AV1 entries, colour and field boxes are skipped; their content
                // was already read above.
                case BoxType.Chrm:
                case BoxType.ColorParametersType:
                case BoxType.FieldHandlingType:
                    break;
                default:
                    throw new GeneralMediaException($"Unknown BoxType: {baseBoxFields.Type}");
            }
        }

        // Required box check; the null-forgiving operator in the return depends on it.
        ThrowIfMissingBox(hevcConfigurationBox, BoxType.HevcDecoderConfigurationType);

        return new HevcSampleEntry(sampleEntryFields, visualSampleEntryFields, hevcConfigurationBox!, pixelAspectRatioBox);
    }
}
