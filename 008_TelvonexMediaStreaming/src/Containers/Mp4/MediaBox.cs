/*
 * Parses and rebuilds one track's media container, which holds a media header, a handler reference
 * and a media information box. Deserialize reads each child header from the shared data provider
 * and hands the payload to that child's own Deserialize. It then builds the result through the
 * constructor, which rejects any null child. Size and Serialize walk the children in the same
 * fixed order, so the size reported matches the bytes written.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Box containing boxes sets up information and media data for a track in an ISO file
    /// Status: <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MediaBox : BaseBox
    {
        public MediaBox(MediaHeaderBox mediaHeaderBox,
            HandlerReferenceBox handlerReferenceBox,
            MediaInformationBox mediaInformationBox)
        {
            Parameter.RequiresNotNull(mediaHeaderBox, nameof(mediaHeaderBox));
            Parameter.RequiresNotNull(handlerReferenceBox, nameof(handlerReferenceBox));
            Parameter.RequiresNotNull(mediaInformationBox, nameof(mediaInformationBox));
            MediaHeaderBox = mediaHeaderBox;
            HandlerReferenceBox = handlerReferenceBox;
            MediaInformationBox = mediaInformationBox;
        }

        public MediaHeaderBox MediaHeaderBox { get; }

        public HandlerReferenceBox HandlerReferenceBox { get; }

        public MediaInformationBox MediaInformationBox { get; }

        /// <summary>
        /// Summed from the base header and each child's Size on every access; nothing is cached.
        /// </summary>
        public override ulong Size => base.Size + MediaHeaderBox.Size + HandlerReferenceBox.Size + MediaInformationBox.Size;

        public override BoxType Type => BoxType.MediaType;

        public override void Serialize(ByteSequenceWriter target)
        {
            // The base header goes first, then the children in the same order that Size adds them.
            base.Serialize(target);
            MediaHeaderBox.Serialize(target);
            HandlerReferenceBox.Serialize(target);
            MediaInformationBox.Serialize(target);
        }

        public static MediaBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            MediaHeaderBox mediaHeaderBox = null;
            HandlerReferenceBox handlerReferenceBox = null;
            MediaInformationBox mediaInformationBox = null;

            // bytesRead counts whole child boxes, header included. For example, a 200-byte payload
            // holding boxes of 32, 45 and 123 bytes ends the loop after the third child.
            ulong bytesRead = 0;
            while (bytesRead < contentDataSize)
            {
                BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(dataProvider);
                // A zero size, or a size smaller than the header fields, is rejected here because
                // payloadSize below is an unsigned subtraction that would otherwise wrap to a huge
                // value.
                if (baseBoxFields.BoxSize < baseBoxFields.FieldsSize || baseBoxFields.BoxSize == 0)
                {
                    throw new MediaException("Invalid box size: {0}", baseBoxFields.BoxSize);
                }

                bytesRead += baseBoxFields.BoxSize;
                ulong payloadSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;
                // A repeated child type overwrites the earlier one, and any other type ends
                // parsing with a MediaException.
                switch (baseBoxFields.Type)
                {
                    case BoxType.MediaHeaderType:
                        mediaHeaderBox = MediaHeaderBox.Deserialize(payloadSize, dataProvider);
                        break;
                    case BoxType.HandlerReferenceType:
                        handlerReferenceBox = HandlerReferenceBox.Deserialize(payloadSize, dataProvider);
                        break;
                    case BoxType.MediaInformationType:
                        mediaInformationBox = MediaInformationBox.Deserialize(payloadSize, dataProvider);
                        break;
                    default:
                        throw new MediaException("Unexpected box type: {0}", baseBoxFields.Type);
                }
            }

            // Only the header and handler are checked here; a missing media information box
            // reaches the constructor as null and fails its argument check.
            ThrowIfMissingBox(mediaHeaderBox, BoxType.MediaHeaderType);
            ThrowIfMissingBox(handlerReferenceBox, BoxType.HandlerReferenceType);

            return new MediaBox(mediaHeaderBox, handlerReferenceBox, mediaInformationBox);
        }
    }
}
