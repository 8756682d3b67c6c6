/*
 * Models a track fragment container that holds a required fragment header plus an optional
 * decode-time box and an optional run box. Size counts absent children as zero, and Serialize
 * writes the present ones in header, decode-time, run order. Deserialize walks the child boxes in
 * a payload span, slicing out each child's body and dispatching on its type.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Within the movie fragment there is a set of track fragments, zero or more per track.
    /// </summary>
    /// <inheritdoc/>
    internal class TrackFragmentBox : BaseBox
    {
        public TrackFragmentBox(TrackFragmentHeaderBox trackFragmentHeaderBox, TrackFragmentBaseMediaDecodeTimeBox? trackFragmentBaseMediaDecodeTimeBox, TrackFragmentRunBox? trackFragmentRunBox)
        {
            Parameter.RequiresNotNull(trackFragmentHeaderBox);
            TrackFragmentHeaderBox = trackFragmentHeaderBox;
            TrackFragmentBaseMediaDecodeTimeBox = trackFragmentBaseMediaDecodeTimeBox;
            TrackFragmentRunBox = trackFragmentRunBox;
        }

        public override ulong Size => base.Size + TrackFragmentHeaderBox.Size + (TrackFragmentBaseMediaDecodeTimeBox?.Size ?? 0) + (TrackFragmentRunBox?.Size ?? 0);

        public override BoxType Type => BoxType.TrackFragmentType;

        public TrackFragmentHeaderBox TrackFragmentHeaderBox { get; }

        public TrackFragmentBaseMediaDecodeTimeBox? TrackFragmentBaseMediaDecodeTimeBox { get; }

        public TrackFragmentRunBox? TrackFragmentRunBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            TrackFragmentHeaderBox.Serialize(target);
            TrackFragmentBaseMediaDecodeTimeBox?.Serialize(target);
            TrackFragmentRunBox?.Serialize(target);
        }

        public static TrackFragmentBox Deserialize(ByteArraySpan source)
        {
            var sequence = new ByteSequenceReader(source);
            TrackFragmentHeaderBox? trackFragmentHeaderBox = null;
            TrackFragmentBaseMediaDecodeTimeBox? trackFragmentBaseMediaDecodeTimeBox = null;
            TrackFragmentRunBox? trackFragmentRunBox = null;

            // NOTE: Unimplemented boxes defined in MP4 specification: Sample Group, Metadata, User Data.
            while (sequence.RemainingBytes > 0)
            {
                // Each pass consumes one child header and exactly that child's payload, so the
                // next header starts right after it and the loop ends when the span is used up.
                var baseBoxFields = BaseBoxFields.Deserialize(sequence);
                // The payload length is the child's full size minus its header fields, cast to
                // uint for the read.
                var boxContent = sequence.Read((uint)(baseBoxFields.BoxSize - baseBoxFields.FieldsSize));

                // If a type appears twice, only the last parsed box is kept; types other than the
                // three handled here throw GeneralMediaException.
                switch (baseBoxFields.Type)
                {
                    case BoxType.TrackFragmentHeaderType:
                        trackFragmentHeaderBox = TrackFragmentHeaderBox.Deserialize(boxContent);
                        break;
                    case BoxType.TrackFragmentDecodeTimeType:
                        trackFragmentBaseMediaDecodeTimeBox = TrackFragmentBaseMediaDecodeTimeBox.Deserialize(boxContent);
                        break;
                    case BoxType.TrackFragmentRunType:
                        trackFragmentRunBox = TrackFragmentRunBox.Deserialize(boxContent);
                        break;
                    default:
                        throw new GeneralMediaException($"Unexpected box type: {baseBoxFields.Type}");
                }
            }

            // Only the header is required; the decode-time and run boxes may stay null and are
            // passed through as such.
            ThrowIfMissingBox(trackFragmentHeaderBox, BoxType.TrackFragmentHeaderType);
            return new TrackFragmentBox(trackFragmentHeaderBox!, trackFragmentBaseMediaDecodeTimeBox, trackFragmentRunBox);
        }
    }
}
