/*
 * Models one movie fragment: a fragment header plus track fragment boxes. Deserialize walks a byte
 * span and cuts out each child's payload by its declared size before dispatching on the child's
 * type. It then requires a header and at least one track fragment. The constructor performs no
 * checks, so those rules hold only for instances built by Deserialize. Serialize checks there is
 * room for the whole Size, then writes the header and each track fragment in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Top-level box containing information for a set of track fragments 
    /// Status: <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MovieFragmentBox : BaseBox
    {
        public MovieFragmentBox(MovieFragmentHeaderBox movieFragmentHeaderBox,
            IReadOnlyList<TrackFragmentBox> trackFragmentBoxes)
        {
            MovieFragmentHeaderBox = movieFragmentHeaderBox;
            TrackFragmentBoxes = trackFragmentBoxes;
        }

        /// <summary>
        /// The base header, plus the fragment header, plus the sum of the track fragment sizes, in
        /// the same order that Serialize writes them.
        /// </summary>
        public override ulong Size => base.Size + MovieFragmentHeaderBox.Size +
                                      (uint) TrackFragmentBoxes.Aggregate(0UL, (a, b) => a + b.Size);

        public override BoxType Type => BoxType.MovieFragmentType;

        public MovieFragmentHeaderBox MovieFragmentHeaderBox { get; }

        public IReadOnlyList<TrackFragmentBox> TrackFragmentBoxes { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            // A short buffer fails here, before any byte is written.
            target.ThrowIfNotEnoughBytesAvailable(Size);
            base.Serialize(target);
            MovieFragmentHeaderBox.Serialize(target);
            foreach (var trackFragmentBox in TrackFragmentBoxes)
            {
                trackFragmentBox.Serialize(target);
            }
        }

        public static MovieFragmentBox Deserialize(ByteArraySpan source)
        {
            ByteSequenceReader deserializer = new ByteSequenceReader(source);

            MovieFragmentHeaderBox movieFragmentHeaderBox = null;
            List<TrackFragmentBox> trackFragmentBoxes = new List<TrackFragmentBox>();

            while (deserializer.RemainingBytes > 0)
            {
                BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(deserializer);
                // Zero or sub-header sizes are rejected before the unsigned subtraction below.
                if (baseBoxFields.BoxSize < baseBoxFields.FieldsSize || baseBoxFields.BoxSize == 0)
                {
                    throw new MediaException("Invalid box size: {0}", baseBoxFields.BoxSize);
                }

                ulong payloadSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;
                // The payload is read before the switch, so each child parser sees only its own
                // bytes and the reader is already past the child.
                ByteArraySpan payloadDataWithLengthShim = deserializer.Read((uint) payloadSize);
                switch (baseBoxFields.Type)
                {
                    case BoxType.MovieFragmentHeaderType:
                        // A repeated fragment header replaces the earlier one, while track
                        // fragments accumulate in order.
                        movieFragmentHeaderBox = MovieFragmentHeaderBox.Deserialize(payloadDataWithLengthShim);
                        break;
                    case BoxType.TrackFragmentType:
                        trackFragmentBoxes.Add(TrackFragmentBox.Deserialize(payloadDataWithLengthShim));
                        break;
                    default:
                        throw new MediaException("Unexpected box type: {0}", baseBoxFields.Type);
                }
            }

            ThrowIfMissingBox(movieFragmentHeaderBox, BoxType.MovieFragmentHeaderType);
            // An empty track fragment list is refused here because the constructor does not check
            // it.
            if (trackFragmentBoxes.Count == 0)
            {
                throw new MediaException("No track fragment boxes found.");
            }

            return new MovieFragmentBox(movieFragmentHeaderBox, trackFragmentBoxes);
        }
    }
}
