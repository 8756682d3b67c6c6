/*
 * Models an MP4 audio sample entry: the common sample-entry fields, the audio fields and one
 * required elementary-stream descriptor child box. Deserialize reads the two fixed field groups in
 * order and then walks the remaining bytes as child boxes. Serialize lets the base class write the
 * header and fields, then appends the descriptor box.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Object Structure:
    /// <br/>- BoxHeader
    /// <br/>- SampleEntryFields
    /// <br/>- AudioSampleEntryFields
    /// <br/>- BoxHeader => ElementaryStreamDescriptorBox
    /// </summary>
    internal class Mp4AudioSampleEntry : AudioSampleEntry
    {
        /// <summary>
        /// Groups the raw values into the two field objects that the base class expects.
        /// </summary>
        public Mp4AudioSampleEntry(
            ushort dataReferenceIndex,
            ushort channelCount,
            ushort sampleSize,
            uint sampleRate,
            ElementaryStreamDescriptorBox elementaryStreamDescriptorBox)
            : this(new SampleEntryFields(dataReferenceIndex), new AudioSampleEntryFields(channelCount, sampleSize, sampleRate), elementaryStreamDescriptorBox)
        {
        }

        /// <summary>
        /// Shared by the public constructor and Deserialize; a null descriptor box is rejected
        /// here.
        /// </summary>
        private Mp4AudioSampleEntry(SampleEntryFields sampleFieldsFields, AudioSampleEntryFields audioSampleEntryFields, ElementaryStreamDescriptorBox elementaryStreamDescriptorBox)
            : base(sampleFieldsFields, audioSampleEntryFields)
        {
            Parameter.RequiresNotNull(elementaryStreamDescriptorBox, nameof(elementaryStreamDescriptorBox));

            ElementaryStreamDescriptorBox = elementaryStreamDescriptorBox;
        }

        public override BoxType Type => BoxType.Mp4AudioSampleType;

        /// <summary>
        /// Adds the full size of the descriptor box to what the base class counts for the header
        /// and fields.
        /// </summary>
        public override ulong Size => base.Size + ElementaryStreamDescriptorBox.Size;

        public ElementaryStreamDescriptorBox ElementaryStreamDescriptorBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            ElementaryStreamDescriptorBox.Serialize(target);
        }

        public static Mp4AudioSampleEntry Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);
            var sampleFieldsFields = SampleEntryFields.Deserialize(reader);
            var audioSampleEntryFields = AudioSampleEntryFields.Deserialize(reader);
            ElementaryStreamDescriptorBox elementaryStreamDescriptorBox = null;

            // Every byte after the fixed fields must belong to a descriptor box, and any other
            // child type throws. If several descriptors appear, the last one wins.
            while (reader.RemainingBytes > 0)
            {
                var boxFields = BaseBoxFields.Deserialize(reader);
                var boxContentSize = boxFields.BoxSize - boxFields.FieldsSize;
                var contentSpan = reader.Read((uint)boxContentSize);

                if (boxFields.Type == BoxType.ElementaryStreamDescriptorType)
                    elementaryStreamDescriptorBox = ElementaryStreamDescriptorBox.Deserialize(contentSpan);
                else
                    throw new GeneralMediaException($"Unknown BoxType: {boxFields.Type}");
            }

            // Throws when no descriptor child was found, which includes the case where no bytes
            // remained after the fixed fields.
            ThrowIfMissingBox(elementaryStreamDescriptorBox, BoxType.ElementaryStreamDescriptorType);

            return new Mp4AudioSampleEntry(sampleFieldsFields, audioSampleEntryFields, elementaryStreamDescriptorBox);
        }
    }
}
