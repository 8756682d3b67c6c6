/*
 * Models a container box whose content is a run of track-extends child boxes, and converts it to
 * and from bytes. Deserialize walks the content span header by header and hands each child's
 * content to TrackExtendsBox.Deserialize. Serialize writes this box's header and then each child
 * in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Object Structure:
    /// <br/>- BoxHeader
    /// <br/>- BoxHeader => TrackExtendsBox
    /// </summary>
    internal class MovieExtendsBox : BaseBox
    {
        public MovieExtendsBox(IReadOnlyList<TrackExtendsBox> trackExtendsBoxes)
        {
            Parameter.RequiresNotNull(trackExtendsBoxes, nameof(trackExtendsBoxes));

            TrackExtendsBoxes = trackExtendsBoxes;
        }

        /// <summary>
        /// The header size plus the sum of every child's Size; with an empty list the box is just
        /// its header.
        /// </summary>
        public override ulong Size => base.Size + (uint)TrackExtendsBoxes.Aggregate(0UL, (a, b) => a + b.Size);

        public override BoxType Type => BoxType.MovieExtendsType;

        public IReadOnlyList<TrackExtendsBox> TrackExtendsBoxes { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            foreach (var trackExtendsBox in TrackExtendsBoxes)
                trackExtendsBox.Serialize(target);
        }

        public static MovieExtendsBox Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);
            var trackExtendsBoxes = new List<TrackExtendsBox>();
            // Each pass consumes one whole child, header plus content, so the loop ends when the
            // span is used up. A child of any other type stops parsing with an exception.
            while (reader.RemainingBytes > 0)
            {
                var boxFields = BaseBoxFields.Deserialize(reader);
                var contentSize = boxFields.BoxSize - boxFields.FieldsSize;
                if (boxFields.Type != BoxType.TrackExtendsType)
                    throw new GeneralMediaException($"Unexpected box type: {boxFields.Type}");

                trackExtendsBoxes.Add(TrackExtendsBox.Deserialize(reader.Read((uint)contentSize)));
            }

            return new MovieExtendsBox(trackExtendsBoxes);
        }
    }
}
