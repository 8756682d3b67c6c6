/*
 * Builds, measures, writes and parses an MP4 visual sample entry that carries a required
 * elementary stream descriptor box and an optional pixel aspect ratio box. The short constructor
 * wraps the data reference index and dimensions in field objects and forwards to the main
 * constructor, which rejects a null descriptor. Size and Serialize add the descriptor after
 * whatever the base entry contributes. Deserialize reads the fixed fields first and then loops
 * over child boxes until the span is used up.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>MP4 visual sample.</summary>
internal class Mp4VisualSampleEntry : VisualSampleEntry
{
    public Mp4VisualSampleEntry(
        ushort dataReferenceIndex,
        ushort width,
        ushort height,
        ElementaryStreamDescriptorBox elementaryStreamDescriptorBox,
        PixelAspectRatioBox pixelAspectRatioBox = null)
        : this(
            new SampleEntryFields(dataReferenceIndex),
            new VisualSampleEntryFields(width, height),
            elementaryStreamDescriptorBox,
            pixelAspectRatioBox)
    {
    }

    public Mp4VisualSampleEntry(
        SampleEntryFields sampleEntryFields,
        VisualSampleEntryFields fields,
        ElementaryStreamDescriptorBox elementaryStreamDescriptorBox,
        PixelAspectRatioBox pixelAspectRatioBox)
        : base(sampleEntryFields, fields, pixelAspectRatioBox)
    {
        // Because a null descriptor fails here, Size and Serialize can use it without further
        // checks.
        Parameter.RequiresNotNull(elementaryStreamDescriptorBox, nameof(elementaryStreamDescriptorBox));
        ElementaryStreamDescriptorBox = elementaryStreamDescriptorBox;
    }

    public override BoxType Type => BoxType.Mp4VisualSampleType;

    public override ulong Size => base.Size + ElementaryStreamDescriptorBox.Size;

    public ElementaryStreamDescriptorBox ElementaryStreamDescriptorBox { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        ElementaryStreamDescriptorBox.Serialize(target);
    }

    public static new SampleEntry Deserialize(ByteArraySpan source)
    {
        var reader = new ByteSequenceReader(source);
        var sampleEntryFields = SampleEntryFields.Deserialize(reader);
        var visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);

        ElementaryStreamDescriptorBox elementaryStreamDescriptorBox = null;
        PixelAspectRatioBox pixelAspectRatioBox = null;

        // Each pass consumes one child header plus its content. Any child type other than the two
        // handled below throws.
        while (reader.RemainingBytes > 0)
        {
            var fields = BaseBoxFields.Deserialize(reader);
            // The content length is the declared box size minus the header bytes just read. For
            // example, a 20-byte box with an 8-byte header leaves 12 content bytes.
            var boxSize = (uint)(fields.BoxSize - fields.FieldsSize);
            var contentSource = reader.Read(boxSize);
            switch (fields.Type)
            {
                case BoxType.ElementaryStreamDescriptorType:
                    elementaryStreamDescriptorBox = ElementaryStreamDescriptorBox.Deserialize(contentSource);
                    break;
                case BoxType.PixelAspectRatioType:
                    pixelAspectRatioBox = PixelAspectRatioBox.Deserialize(contentSource);
                    break;
                default:
                    throw new GeneralMediaException($"Unknown BoxType: {fields.Type}");
            }
        }

        // A repeated child box replaces the earlier one. Only the descriptor has to be present at
        // this point, and an absent aspect ratio box stays null.
        ThrowIfMissingBox(elementaryStreamDescriptorBox, BoxType.ElementaryStreamDescriptorType);

        return new Mp4VisualSampleEntry(
            sampleEntryFields,
            visualSampleEntryFields,
            elementaryStreamDescriptorBox,
            pixelAspectRatioBox);
    }
}
