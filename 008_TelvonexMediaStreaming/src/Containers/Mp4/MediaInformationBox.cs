/*
 * Groups a track's data information box and sample table box with one media header, which is
 * either the video or the sound variant, held through the GenericMediaHeaderBox base. Deserialize
 * accepts the children in any order from the shared provider. It then uses the type of the first
 * sample entry in the sample table to decide which media header must be present. Serialize writes
 * the data information, sample table and media header in that fixed order, and Size follows the
 * same order.
 */
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Box containing object that defines characteristics of a track in an ISO file
    /// Status: <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MediaInformationBox : BaseBox
    {
        /// <summary>
        /// Typed as the shared base so that a video or a sound media header is sized and serialized
        /// the same way.
        /// </summary>
        private readonly GenericMediaHeaderBox genericMediaHeaderBox;

        public MediaInformationBox(DataInformationBox dataInformationBox, SampleTableBox sampleTableBox,
            GenericMediaHeaderBox genericMediaHeaderBox)
        {
            // dataInformationBox has no check here; Deserialize ensures it is present before
            // calling this constructor.
            Parameter.RequiresNotNull(sampleTableBox, nameof(sampleTableBox));
            Parameter.RequiresNotNull(genericMediaHeaderBox, nameof(genericMediaHeaderBox));
            this.genericMediaHeaderBox = genericMediaHeaderBox;
            DataInformationBox = dataInformationBox;
            SampleTableBox = sampleTableBox;
        }

        public override ulong Size => base.Size + DataInformationBox.Size + SampleTableBox.Size + genericMediaHeaderBox.Size;

        public override BoxType Type => BoxType.MediaInformationType;

        public DataInformationBox DataInformationBox { get; }

        public SampleTableBox SampleTableBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            DataInformationBox.Serialize(target);
            SampleTableBox.Serialize(target);
            genericMediaHeaderBox.Serialize(target);
        }

        public static MediaInformationBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            DataInformationBox dataInformationBox = null;
            SampleTableBox sampleTableBox = null;
            VideoMediaHeaderBox videoMediaHeaderBox = null;
            SoundMediaHeaderBox soundMediaHeaderBox = null;

            // As in the other container parsers, bytesRead adds each child's whole declared size
            // until it reaches contentDataSize.
            ulong bytesRead = 0;
            while (bytesRead < contentDataSize)
            {
                BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(dataProvider);
                // Zero or sub-header sizes are rejected before the unsigned payload subtraction
                // below.
                if (baseBoxFields.BoxSize < baseBoxFields.FieldsSize || baseBoxFields.BoxSize == 0)
                {
                    throw new MediaException("Invalid box size: {0}", baseBoxFields.BoxSize);
                }

                bytesRead += baseBoxFields.BoxSize;
                ulong payloadSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;
                switch (baseBoxFields.Type)
                {
                    case BoxType.VideoMediaHeaderType:
                        videoMediaHeaderBox = VideoMediaHeaderBox.Deserialize(payloadSize, dataProvider);
                        break;
                    case BoxType.DataInformationType:
                        // Unlike the other children, DataInformationBox.Deserialize is given only
                        // the provider and not payloadSize.
                        dataInformationBox = DataInformationBox.Deserialize(dataProvider);
                        break;
                    case BoxType.SampleTableType:
                        sampleTableBox = SampleTableBox.Deserialize(payloadSize, dataProvider);
                        break;
                    case BoxType.SoundMediaHeaderType:
                        soundMediaHeaderBox = SoundMediaHeaderBox.Deserialize(payloadSize, dataProvider);
                        break;
                    default:
                        throw new MediaException("Unexpected box type: {0}", baseBoxFields.Type);
                }
            }

            ThrowIfMissingBox(sampleTableBox, BoxType.SampleTableType);

            // Only the first sample entry decides the kind of track; an empty sample description
            // yields null and falls to the default branch.
            var firstSampleEntry = sampleTableBox?.SampleDescriptionBox.SampleEntries.FirstOrDefault();
            // A visual entry requires a video media header and an audio entry requires a sound
            // media header; the other header, if also parsed, is not required.
            switch (firstSampleEntry)
            {
                case VisualSampleEntry _:
                    // Video
                    ThrowIfMissingBox(videoMediaHeaderBox, BoxType.VideoMediaHeaderType);
                    break;
                case AudioSampleEntry _:
                    // Sound
                    ThrowIfMissingBox(soundMediaHeaderBox, BoxType.SoundMediaHeaderType);
                    break;
                default:
                    throw new MediaException("No media header box found");
            }

            ThrowIfMissingBox(dataInformationBox, BoxType.DataInformationType);

            // If both headers were parsed, the null-coalescing operator keeps the video one.
            return new MediaInformationBox(
                dataInformationBox,
                sampleTableBox,
                (GenericMediaHeaderBox) videoMediaHeaderBox ?? soundMediaHeaderBox);
        }
    }
}
