/*
 * Models the track container, which groups a track header box and a media box. Its size is its own
 * header plus both children, and it writes the header child first. Deserialize reads child boxes
 * from the provider one after another until their sizes add up to the content size.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Defines a single media stream within a presentation. Also known as 'trak'.
    /// </summary>
    /// <inheritdoc/>
    internal class TrackBox : BaseBox
    {
        public TrackBox(TrackHeaderBox trackHeaderBox, MediaBox mediaBox)
        {
            Parameter.RequiresNotNull(trackHeaderBox);
            Parameter.RequiresNotNull(mediaBox);

            TrackHeaderBox = trackHeaderBox;
            MediaBox = mediaBox;
        }

        public override ulong Size => base.Size + TrackHeaderBox.Size + MediaBox.Size;

        public override BoxType Type => BoxType.TrackType;

        public TrackHeaderBox TrackHeaderBox { get; }

        public MediaBox MediaBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            TrackHeaderBox.Serialize(target);
            MediaBox.Serialize(target);
        }

        public static TrackBox? Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            TrackHeaderBox? trackHeaderBox = null;
            MediaBox? mediaBox = null;

            ulong bytesRead = 0;

            while (bytesRead < contentDataSize)
            {
                var baseBoxFields = BaseBoxFields.Deserialize(dataProvider);
                // bytesRead adds each child's whole size, header included. Only the payload size,
                // the box size minus its header fields, is passed on to the child reader.
                bytesRead += baseBoxFields.BoxSize;

                var fieldSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;

                switch (baseBoxFields.Type)
                {
                    case BoxType.TrackHeaderType:
                        trackHeaderBox = Private.TrackHeaderBox.Deserialize(fieldSize, dataProvider);
                        break;
                    case BoxType.MediaType:
                        mediaBox = Private.MediaBox.Deserialize(fieldSize, dataProvider);
                        break;
                    case BoxType.EditType:
                        // Edit boxes are pulled from the provider and dropped, so the next child
                        // header is read at the right position; any other unlisted type throws.
                        dataProvider(fieldSize);
                        break;
                    default:
                        throw new GeneralMediaException($"Unexpected box type: {baseBoxFields.Type}");
                }
            }

            // A track header is required; its absence is reported here, before the box is built.
            ThrowIfMissingBox(trackHeaderBox, BoxType.TrackHeaderType);
            return new TrackBox(trackHeaderBox!, mediaBox!);
        }
    }
}
