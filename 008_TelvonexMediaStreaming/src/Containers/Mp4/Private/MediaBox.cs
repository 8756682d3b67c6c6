/*
 * Represents a media box made of a media header, a handler reference and a media information box,
 * serialized in that order after the base box header. Deserialize reads child box headers one
 * after another from the data provider and hands each child to its own parser along with the
 * content size left after the child's header. It stops once the summed child sizes reach the
 * declared content size. A child of any other type aborts parsing, and a missing media header or
 * handler reference raises an exception.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class MediaBox : BaseBox
{
    public MediaBox(MediaHeaderBox mediaHeaderBox, HandlerReferenceBox handlerReferenceBox, MediaInformationBox mediaInformationBox)
    {
        Parameter.RequiresNotNull(mediaHeaderBox);
        Parameter.RequiresNotNull(handlerReferenceBox);
        Parameter.RequiresNotNull(mediaInformationBox);
        MediaHeaderBox = mediaHeaderBox;
        HandlerReferenceBox = handlerReferenceBox;
        MediaInformationBox = mediaInformationBox;
    }

    public MediaHeaderBox MediaHeaderBox { get; }
    public HandlerReferenceBox HandlerReferenceBox { get; }
    public MediaInformationBox MediaInformationBox { get; }
    /// <summary>
    /// Size is the sum of the three children plus this box's header, so it changes whenever a
    /// child's size does.
    /// </summary>
    public override ulong Size => base.Size
                                  + MediaHeaderBox.Size
                                  + HandlerReferenceBox.Size
                                  + MediaInformationBox.Size;

    public override BoxType Type => BoxType.MediaType;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        MediaHeaderBox.Serialize(target);
        HandlerReferenceBox.Serialize(target);
        MediaInformationBox.Serialize(target);
    }

    public static MediaBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
    {
        MediaHeaderBox? mediaHeaderBox = null;
        HandlerReferenceBox? handlerReferenceBox = null;
        MediaInformationBox? mediaInformationBox = null;

        ulong readData = 0;

        // Progress is tracked with each child's full box size, header included, and the loop ends
        // as soon as the running total reaches or passes contentDataSize.
        while (readData < contentDataSize)
        {
            var boxFields = BaseBoxFields.Deserialize(dataProvider);
            readData += boxFields.BoxSize;
            // For example, a child with a box size of 32 and an 8-byte header passes 24 content
            // bytes to its parser.
            var contentSize = boxFields.BoxSize - boxFields.FieldsSize;

            switch (boxFields.Type)
            {
                // A repeated child type replaces the earlier one, since each case overwrites its
                // variable.
                case BoxType.MediaHeaderType:
                    mediaHeaderBox = MediaHeaderBox.Deserialize(contentSize, dataProvider);
                    break;
                case BoxType.HandlerReferenceType:
                    handlerReferenceBox = HandlerReferenceBox.Deserialize(contentSize, dataProvider);
                    break;
                case BoxType.MediaInformationType:
                    mediaInformationBox = MediaInformationBox.Deserialize(contentSize, dataProvider);
                    break;
                default:
                    throw new GeneralMediaException($"Unexpected box type: {boxFields.Type}");
            }
        }

        ThrowIfMissingBox(mediaHeaderBox, BoxType.MediaHeaderType);
        ThrowIfMissingBox(handlerReferenceBox, BoxType.HandlerReferenceType);

        return new MediaBox(mediaHeaderBox, handlerReferenceBox, mediaInformationBox);
    }
}
