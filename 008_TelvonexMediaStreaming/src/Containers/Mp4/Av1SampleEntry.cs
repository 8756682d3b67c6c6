/*
 * Models an AV1 visual sample entry in MP4: the inherited sample entry and visual fields, a
 * required AV1 configuration box and an optional pixel aspect ratio box. Size and Serialize both
 * add the configuration box after the base entry. Deserialize reads the two fixed field groups
 * first. It then walks the remaining child boxes, keeps the configuration and aspect ratio boxes,
 * skips known colour and field boxes, and rejects any other type.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4;

internal class Av1SampleEntry : VisualSampleEntry
{
    /// <summary>
    /// Wraps the data reference index in the sample entry fields and the width and height in the
    /// visual fields, then delegates to the private constructor.
    /// </summary>
    public Av1SampleEntry(
        ushort dataReferenceIndex,
        ushort width,
        ushort height,
        Av1CodecConfigurationBox av1ConfigurationBox,
        PixelAspectRatioBox? pixelAspectRatioBox = null)
        : this(new(dataReferenceIndex), new(width, height), av1ConfigurationBox, pixelAspectRatioBox)
    {
    }

    private Av1SampleEntry(
        SampleEntryFields sampleEntryFields,
        VisualSampleEntryFields visualSampleEntryFields,
        Av1CodecConfigurationBox av1ConfigurationBox,
        PixelAspectRatioBox? pixelAspectRatioBox)
        : base(sampleEntryFields, visualSampleEntryFields, pixelAspectRatioBox)
    {
        Parameter.RequiresNotNull(sampleEntryFields);
        Parameter.RequiresNotNull(visualSampleEntryFields);
        Parameter.RequiresNotNull(av1ConfigurationBox);

        Av1ConfigurationBox = av1ConfigurationBox;
    }

    public Av1CodecConfigurationBox Av1ConfigurationBox { get; }

    public override ulong Size => base.Size + Av1ConfigurationBox.Size;

    public override BoxType Type => BoxType.Av1SampleType;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        Av1ConfigurationBox.Serialize(target);
    }

    public static Av1SampleEntry Deserialize(ByteArraySpan source)
    {
        ByteSequenceReader reader = new(source);
        SampleEntryFields sampleEntryFields = SampleEntryFields.Deserialize(reader);
        VisualSampleEntryFields visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);
        Av1CodecConfigurationBox? av1CodecConfigurationBox = null;
        PixelAspectRatioBox? pixelAspectRatioBox = null;

        while (reader.RemainingBytes > 0)
        {
            BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(reader);
            // The content length is the declared box size minus the header size: a 20-byte box
            // with an 8-byte header gives 12 bytes. Reading it before the switch also consumes the
            // skipped box types, so the loop keeps moving forward.
            ByteArraySpan boxContentBytes = reader.Read((uint)(baseBoxFields.BoxSize - baseBoxFields.FieldsSize));

            switch (baseBoxFields.Type)
            {
                case BoxType.Av1DecoderConfigurationType:
                    // If a second configuration box appears, it overwrites the earlier one, so the
                    // last box read wins.
                    av1CodecConfigurationBox = Av1CodecConfigurationBox.Deserialize(boxContentBytes);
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

        // The null-forgiving operator in the return depends on this check for the required
        // configuration box.
        ThrowIfMissingBox(av1CodecConfigurationBox, BoxType.Av1DecoderConfigurationType);

        return new Av1SampleEntry(sampleEntryFields, visualSampleEntryFields, av1CodecConfigurationBox!, pixelAspectRatioBox);
    }
}
