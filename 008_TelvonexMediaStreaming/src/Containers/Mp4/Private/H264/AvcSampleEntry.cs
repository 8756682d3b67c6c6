/*
 * Models an H.264 visual sample entry in MP4: the common sample entry and visual fields, a
 * required AVC configuration box and an optional pixel aspect ratio box. Size and Serialize both
 * put the configuration box after the base entry. Deserialize reads the fixed field groups and
 * then loops over the child boxes until no bytes remain. Configuration and aspect ratio boxes are
 * kept, colour and field boxes are ignored, and an unknown type throws.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private.H264;

internal class AvcSampleEntry : VisualSampleEntry
{
    /// <summary>
    /// Builds both field groups from plain values; the aspect ratio box may be left null.
    /// </summary>
    public AvcSampleEntry(
        ushort dataReferenceIndex, 
        ushort width,
        ushort height,
        AvcConfigurationBox avcConfigurationBox,
        PixelAspectRatioBox? pixelAspectRatioBox = null)
        : this(new(dataReferenceIndex), new(width, height), avcConfigurationBox, pixelAspectRatioBox)
    {
    }

    private AvcSampleEntry(
        SampleEntryFields sampleEntryFields, 
        VisualSampleEntryFields visualSampleEntryFields,
        AvcConfigurationBox avcConfigurationBox,
        PixelAspectRatioBox? pixelAspectRatioBox)
        : base(sampleEntryFields, visualSampleEntryFields, pixelAspectRatioBox)
    {
        Parameter.RequiresNotNull(sampleEntryFields);
        Parameter.RequiresNotNull(visualSampleEntryFields);
        Parameter.RequiresNotNull(avcConfigurationBox);

        AvcConfigurationBox = avcConfigurationBox;
    }

    public AvcConfigurationBox AvcConfigurationBox { get; }

    public override ulong Size => base.Size + AvcConfigurationBox.Size;

    public override BoxType Type => BoxType.AvcSampleType;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        AvcConfigurationBox.Serialize(target);
    }

    public static AvcSampleEntry Deserialize(ByteArraySpan source)
    {
        ByteSequenceReader reader = new(source);
        SampleEntryFields sampleEntryFields = SampleEntryFields.Deserialize(reader);
        VisualSampleEntryFields visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);
        AvcConfigurationBox? avcConfigurationBox = null;
        PixelAspectRatioBox? pixelAspectRatioBox = null;

        while (reader.RemainingBytes > 0)
        {
            BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(reader);
            // BoxSize includes the header, so subtracting FieldsSize leaves just the content: a
            // 30-byte box with an 8-byte header reads 22 bytes. This read also advances past
            // ignored boxes.
            ByteArraySpan boxContentBytes = reader.Read((uint)(baseBoxFields.BoxSize - baseBoxFields.FieldsSize));

            switch (baseBoxFields.Type)
            {
                case BoxType.AvcDecoderConfigurationType:
                    // A repeated configuration box replaces the earlier one.
                    avcConfigurationBox = AvcConfigurationBox.Deserialize(boxContentBytes);
                    break;
                case BoxType.PixelAspectRatioType:
                    pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(boxContentBytes);
                    break;
                case BoxType.Chrm:
                case BoxType.ColorParametersType:
                case BoxType.FieldHandlingType:
                    break;
                default:
                    throw new GeneralMediaException($"Unknown BoxType: {baseBoxFields.Type}");
            }
        }

        // The configuration box is required, and the `!` in the return relies on this check.
        ThrowIfMissingBox(avcConfigurationBox, BoxType.AvcDecoderConfigurationType);

        return new AvcSampleEntry(sampleEntryFields, visualSampleEntryFields, avcConfigurationBox!, pixelAspectRatioBox);
    }
}
