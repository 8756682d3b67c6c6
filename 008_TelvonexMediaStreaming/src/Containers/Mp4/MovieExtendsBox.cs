/*
 * Holds the list of track extends boxes. Deserialize walks a byte span that contains only this
 * box's payload. It slices each child by its declared size and accepts only track extends
 * children, so an empty span gives an empty list. Serialize writes the header and then each child
 * in list order, matching Size.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// This box warns readers that there might be Movie Fragment Boxes in this file. 
    /// <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MovieExtendsBox : BaseBox
    {
        public MovieExtendsBox(IReadOnlyList<TrackExtendsBox> trackExtendsBoxes)
        {
            Parameter.RequiresNotNull(trackExtendsBoxes, nameof(trackExtendsBoxes));
            TrackExtendsBoxes = trackExtendsBoxes;
        }

        public override ulong Size =>
            base.Size + (uint) TrackExtendsBoxes.Aggregate(0UL, (a, b) => a + b.Size);

        public override BoxType Type => BoxType.MovieExtendsType;

        public IReadOnlyList<TrackExtendsBox> TrackExtendsBoxes { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            foreach (var trackExtendsBox in TrackExtendsBoxes)
            {
                trackExtendsBox.Serialize(target);
            }
        }

        public static MovieExtendsBox Deserialize(ByteArraySpan source)
        {
            ByteSequenceReader deserializer = new ByteSequenceReader(source);
            List<TrackExtendsBox> trackExtendsBoxes = new List<TrackExtendsBox>();

            // The loop ends when the span is used up; each pass consumes one child header plus its
            // payload.
            while (deserializer.RemainingBytes > 0)
            {
                BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(deserializer);
                // Zero or sub-header sizes are rejected before the unsigned subtraction below.
                if (baseBoxFields.BoxSize < baseBoxFields.FieldsSize || baseBoxFields.BoxSize == 0)
                {
                    throw new MediaException("Invalid box size: {0}", baseBoxFields.BoxSize);
                }

                ulong payloadSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;
                if (baseBoxFields.Type == BoxType.TrackExtendsType)
                {
                    // Exactly payloadSize bytes are read, so the reader moves past the whole child
                    // however much of it TrackExtendsBox parses.
                    trackExtendsBoxes.Add(TrackExtendsBox.Deserialize(deserializer.Read((uint) payloadSize)));
                }
                else
                {
                    throw new MediaException("Unexpected box type: {0}", baseBoxFields.Type);
                }
            }

            return new MovieExtendsBox(trackExtendsBoxes);
        }
    }
}
