using System;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Contains media data references and descriptions
    /// </summary>
    internal class TrackBox : BaseBox
    {
        /// <summary>
        /// The media box is required here, yet Deserialize passes mb without checking it. A track
        /// with no media box therefore fails in this check, not with a missing box error.
        /// </summary>
        public TrackBox(TrackHeaderBox trackHeaderBox, MediaBox mediaBox)
        {
            Core.Contracts.Parameter.RequiresNotNull(trackHeaderBox);
            Core.Contracts.Parameter.RequiresNotNull(mediaBox);

            this.TrackHeaderBox = trackHeaderBox;
            this.MediaBox = mediaBox;
        }

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size => base.Size + this.TrackHeaderBox.Size + this.MediaBox.Size;

        public override BoxType Type => BoxType.TrackType;

        public TrackHeaderBox TrackHeaderBox { get; }

        public MediaBox MediaBox { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.TrackHeaderBox.Serialize(target);
            this.MediaBox.Serialize(target);
        }

        /// <summary>
        /// Deserializes <see cref="TrackBox"/> instance from the data provider
        /// </summary>
        /// <param name="contentDataSize">The size of the data comprising the box.</param>
        public static TrackBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider) {
            TrackHeaderBox thb = null;
            MediaBox mb = null;
            var totalDataReadLength = (ulong)0;
            
            while (totalDataReadLength < contentDataSize) {
                var boxFields = BaseBoxFields.Deserialize(dataProvider);
                // Same bounds rule as the sample table: the size includes the header, must cover
                // at least the header, and must fit in the bytes that remain.
                if (boxFields.BoxSize < boxFields.FieldsSize ||
                    boxFields.BoxSize > contentDataSize - totalDataReadLength)
                {
                    throw new MediaException("Invalid box size: {0}", boxFields.BoxSize);
                }
                totalDataReadLength += boxFields.BoxSize;

                var theRestOfTheBoxDataSize = boxFields.BoxSize - boxFields.FieldsSize;
                switch (boxFields.Type) {
                    case BoxType.TrackHeaderType:
                        thb = TrackHeaderBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.MediaType:
                        mb = MediaBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.EditType:
                        // skipping as there is no business need in it for now
                        dataProvider(theRestOfTheBoxDataSize);
                        break;
                    default:
                        throw new MediaException("Unexpected box type: {0}", boxFields.Type);
                }
            }

            ThrowIfMissingBox(thb, BoxType.TrackHeaderType);

            return new TrackBox(thb, mb);
        }
    }
}
