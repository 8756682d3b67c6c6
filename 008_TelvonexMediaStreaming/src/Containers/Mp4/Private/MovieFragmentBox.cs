/*
 * Models a movie-fragment box holding one fragment-header box and one or more track-fragment
 * boxes, and converts it to and from bytes. Deserialize slices each child's content span by its
 * header size and dispatches on the child type. Serialize first checks that the writer has room
 * for the whole computed Size. It then writes the header, the fragment header and the track
 * fragments in list order.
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
    /// <br/>- BoxHeader => MovieFragmentHeaderBox
    /// <br/>- BoxHeader => TrackFragmentBox
    /// </summary>
    internal class MovieFragmentBox : BaseBox
    {
        public MovieFragmentBox(MovieFragmentHeaderBox movieFragmentHeaderBox, IReadOnlyList<TrackFragmentBox> trackFragmentBoxes)
        {
            MovieFragmentHeaderBox = movieFragmentHeaderBox;
            TrackFragmentBoxes = trackFragmentBoxes;
        }

        /// <summary>
        /// The total length is the header plus the fragment header plus the summed sizes of all
        /// track fragments, and it is the byte count checked before serializing.
        /// </summary>
        public override ulong Size => base.Size + MovieFragmentHeaderBox.Size + (uint)TrackFragmentBoxes.Aggregate(0UL, (a, b) => a + b.Size);

        public override BoxType Type => BoxType.MovieFragmentType;

        public MovieFragmentHeaderBox MovieFragmentHeaderBox { get; }

        public IReadOnlyList<TrackFragmentBox> TrackFragmentBoxes { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            target.ThrowIfNotEnoughBytesAvailable(Size);
            base.Serialize(target);
            MovieFragmentHeaderBox.Serialize(target);
            foreach (var trackFragmentBox in TrackFragmentBoxes)
                trackFragmentBox.Serialize(target);
        }

        public static MovieFragmentBox Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);
            MovieFragmentHeaderBox movieFragmentHeaderBox = null;
            var trackFragmentBoxes = new List<TrackFragmentBox>();
            while (reader.RemainingBytes > 0)
            {
                var boxFields = BaseBoxFields.Deserialize(reader);
                var contentSize = boxFields.BoxSize - boxFields.FieldsSize;
                // The content span is taken before the type switch, so each recognised child is
                // fully consumed before the next header is read.
                var contentSpan = reader.Read((uint)contentSize);
                switch (boxFields.Type)
                {
                    case BoxType.MovieFragmentHeaderType:
                        // If several fragment-header children appear, the last one read is kept.
                        movieFragmentHeaderBox = MovieFragmentHeaderBox.Deserialize(contentSpan);
                        break;
                    case BoxType.TrackFragmentType:
                        trackFragmentBoxes.Add(TrackFragmentBox.Deserialize(contentSpan));
                        break;
                    default:
                        throw new GeneralMediaException($"Unexpected box type: {boxFields.Type}");
                }
            }

            // Children may come in any order, so presence is only checked after the loop. A
            // missing fragment header throws, and so does an empty track-fragment list.
            ThrowIfMissingBox(movieFragmentHeaderBox, BoxType.MovieFragmentHeaderType);

            if (trackFragmentBoxes.Count == 0)
                throw new GeneralMediaException("No track fragment boxes found.");

            return new MovieFragmentBox(movieFragmentHeaderBox, trackFragmentBoxes);
        }
    }
}
