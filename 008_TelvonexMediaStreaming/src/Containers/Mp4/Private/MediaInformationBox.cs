/*
 * Models the 'minf' container, which holds a data information box, a sample table box and one
 * media header box. Its size sums the box header and these three children, and Serialize writes
 * them in that order after the header. Deserialize reads child boxes from a data provider until
 * the declared content size is consumed. It then checks that every box needed for the detected
 * kind of track is present.
 */
using System;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private {
    /// <summary>
    /// BoxType: 'minf'. Container for obtaining information about the media type specific information relevant to
    /// the media data. For video and audio samples, one of the media type specific box types is used: vminfo_header,
    /// smhd_header or nmhd_header.
    /// </summary>
    internal class MediaInformationBox : BaseBox
    {
        /// <summary>
        /// The video or sound media header, whichever Deserialize found; it is written last.
        /// </summary>
        private readonly GenericMediaHeaderBox genericMediaHeaderBox;

        public MediaInformationBox(DataInformationBox dataInformationBox, SampleTableBox sampleTableBox,
            GenericMediaHeaderBox genericMediaHeaderBox)
        {
            Parameter.RequiresNotNull(sampleTableBox);
            Parameter.RequiresNotNull(genericMediaHeaderBox);

            DataInformationBox = dataInformationBox;
            SampleTableBox = sampleTableBox;
            this.genericMediaHeaderBox = genericMediaHeaderBox;
        }

        /// <summary>
        /// Header plus the three children, matching exactly what Serialize writes.
        /// </summary>
        public override UInt64 Size =>
            base.Size + DataInformationBox.Size + SampleTableBox.Size + genericMediaHeaderBox.Size;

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

        public static MediaInformationBox Deserialize(UInt64 contentDataSize, ProvideDataSpan dataProvider)
        {
            DataInformationBox dataInformationBox = null;
            SampleTableBox sampleTableBox = null;
            VideoMediaHeaderBox videoMediaHeaderBox = null;
            SoundMediaHeaderBox soundMediaHeaderBox = null;

            UInt64 sizeRead = 0;
            // sizeRead advances by each child's full box size, header included. contentSize
            // excludes the header and is what the size-taking child parsers read.
            while (sizeRead < contentDataSize)
            {
                BaseBoxFields fields = BaseBoxFields.Deserialize(dataProvider);
                sizeRead += fields.BoxSize;
                UInt64 contentSize = fields.BoxSize - fields.FieldsSize;

                switch (fields.Type)
                {
                    case BoxType.VideoMediaHeaderType:
                        videoMediaHeaderBox = VideoMediaHeaderBox.Deserialize(contentSize, dataProvider);
                        break;

                    case BoxType.DataInformationType:
                        dataInformationBox = DataInformationBox.Deserialize(dataProvider);
                        break;

                    case BoxType.SampleTableType:
                        sampleTableBox = SampleTableBox.Deserialize(contentSize, dataProvider);
                        break;

                    case BoxType.SoundMediaHeaderType:
                        soundMediaHeaderBox = SoundMediaHeaderBox.Deserialize(contentSize, dataProvider);
                        break;

                    default:
                        // Any child other than these four types aborts parsing.
                        throw new GeneralMediaException($"Unexpected box type: {fields.Type}");
                }
            }

            ThrowIfMissingBox(sampleTableBox, BoxType.SampleTableType);
            // The first sample entry decides which header is required: a visual entry needs vmhd
            // and an audio entry smhd. A missing entry or any other entry type throws.
            SampleEntry firstSampleEntry = sampleTableBox?.SampleDescriptionBox.SampleEntries.FirstOrDefault();
            switch (firstSampleEntry)
            {
                case VisualSampleEntry _:
                    ThrowIfMissingBox(videoMediaHeaderBox, BoxType.VideoMediaHeaderType);
                    break;
                case AudioSampleEntry _:
                    ThrowIfMissingBox(soundMediaHeaderBox, BoxType.SoundMediaHeaderType);
                    break;
                default:
                    throw new GeneralMediaException("No media header box found");
            }

            ThrowIfMissingBox(dataInformationBox, BoxType.DataInformationType);

            // If both headers were read, the video header is kept.
            return new MediaInformationBox(dataInformationBox, sampleTableBox,
                (GenericMediaHeaderBox) videoMediaHeaderBox ?? soundMediaHeaderBox);
        }
    }
}
