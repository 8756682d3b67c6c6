/*
 * Models the MP4 track fragment container box, which holds a fragment header plus optional base
 * decode time and run boxes. Size and Serialize cover the header child and whichever optional
 * children are present, written in a fixed order. Deserialize parses child boxes from a single
 * span, cutting out each child's payload and passing it to that child type. It throws on unknown
 * types or a missing header.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
	/// <summary>
	/// Used to contain track data for either audio or video. 
	/// Requires the definition of at least one extra box - Track Fragment Header - before any media data can occur.
	/// </summary>
    internal class TrackFragmentBox : BaseBox {
        /// <summary>
        /// Only the fragment header is required. The decode time and run boxes may be null and are
        /// then left out of Size and Serialize.
        /// </summary>
        public TrackFragmentBox(
            TrackFragmentHeaderBox trackFragmentHeaderBox,
            TrackFragmentBaseMediaDecodeTimeBox trackFragmentBaseMediaDecodeTimeBox,
            TrackFragmentRunBox trackFragmentRunBox)
        {
            // The header is dereferenced unconditionally by Size and Serialize, so null is
            // rejected here.
            Core.Contracts.Parameter.RequiresNotNull(trackFragmentHeaderBox);

            this.TrackFragmentHeaderBox = trackFragmentHeaderBox;
            this.TrackFragmentBaseMediaDecodeTimeBox = trackFragmentBaseMediaDecodeTimeBox;
            this.TrackFragmentRunBox = trackFragmentRunBox;
        }

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size => base.Size +
                                      this.TrackFragmentHeaderBox.Size +
                                      (ulong)(this.TrackFragmentBaseMediaDecodeTimeBox?.Size ?? 0) +
                                      (ulong)(this.TrackFragmentRunBox?.Size ?? 0);

        public override BoxType Type => BoxType.TrackFragmentType;

        public TrackFragmentHeaderBox TrackFragmentHeaderBox { get; }

        public TrackFragmentBaseMediaDecodeTimeBox TrackFragmentBaseMediaDecodeTimeBox { get; }

        public TrackFragmentRunBox TrackFragmentRunBox { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.TrackFragmentHeaderBox.Serialize(target);
            // Null optional children write nothing, keeping the output length equal to Size.
            this.TrackFragmentBaseMediaDecodeTimeBox?.Serialize(target);
            this.TrackFragmentRunBox?.Serialize(target);
        }

        /// <summary>
        /// Deserializes <see cref="TrackFragmentBox"/> instance from the data provider
        /// </summary>
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        public static TrackFragmentBox Deserialize(ByteArraySpan source) {

            // A single reader covers the whole payload. The loop ends when every byte has been
            // consumed by child boxes.
            var reader = new ByteSequenceReader(source);

            TrackFragmentHeaderBox tfh = null;
            TrackFragmentBaseMediaDecodeTimeBox tfbmdt = null;
            TrackFragmentRunBox tfr = null;

            while (reader.RemainingBytes > 0) {
                // Each child header is read from the same reader, so the position advances past it
                // before the payload is cut out.
                var boxFields = BaseBoxFields.Deserialize(reader);

                // Rejects a size smaller than the header, and a payload longer than the bytes
                // left. For example, with 10 bytes remaining, BoxSize 24 and an 8-byte header
                // leave a 16-byte payload, which throws.
                if (boxFields.BoxSize < boxFields.FieldsSize ||
                    boxFields.BoxSize - boxFields.FieldsSize > (ulong)reader.RemainingBytes)
                {
                    throw new MediaException("Invalid box size: {0}", boxFields.BoxSize);
                }

                // The check above keeps this length within RemainingBytes, so the cast to uint
                // cannot truncate. Reading advances the reader past the payload.
                var boxDataSource = reader.Read((uint)(boxFields.BoxSize - boxFields.FieldsSize));

                // If a child type appears more than once, the last one read is kept. Any unlisted
                // type throws.
                switch (boxFields.Type) {
                    case BoxType.TrackFragmentHeaderType:
                        tfh = TrackFragmentHeaderBox.Deserialize(boxDataSource);
                        break;
                    case BoxType.TrackFragmentDecodeTimeType:
                        tfbmdt = TrackFragmentBaseMediaDecodeTimeBox.Deserialize(boxDataSource);
                        break;
                    case BoxType.TrackFragmentRunType:
                        tfr = TrackFragmentRunBox.Deserialize(boxDataSource);
                        break;
                    default:
                        throw new MediaException("Unexpected box type: {0}", boxFields.Type);
                }
            }

            // A fragment without a header box is rejected; the decode time and run boxes may still
            // be null.
            ThrowIfMissingBox(tfh, BoxType.TrackFragmentHeaderType);

            return new TrackFragmentBox(tfh, tfbmdt, tfr);
        }
    }
}
