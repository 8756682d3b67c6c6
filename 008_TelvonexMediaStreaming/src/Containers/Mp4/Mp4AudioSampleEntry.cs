/*
 * Builds and parses an audio sample entry that carries an elementary stream descriptor box after
 * the generic and audio sample entry fields. The public constructor builds both field groups from
 * plain values. Deserialize reads the 8-byte and 20-byte field groups in order and then walks the
 * remaining bytes as child boxes.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    internal class Mp4AudioSampleEntry : AudioSampleEntry
    {
        public Mp4AudioSampleEntry(
            ushort dataReferenceIndex,
            ushort channelCount,
            ushort sampleSize,
            uint sampleRate,
            ElementaryStreamDescriptorBox elementaryStreamDescriptorBox) :
            this(
            new SampleEntryFields(dataReferenceIndex), 
            new AudioSampleEntryFields(channelCount, sampleSize, sampleRate), 
            elementaryStreamDescriptorBox)
        {
        }

        private Mp4AudioSampleEntry(
            SampleEntryFields sampleFieldsFields, 
            AudioSampleEntryFields audioSampleEntryFields, 
            ElementaryStreamDescriptorBox elementaryStreamDescriptorBox) : base(sampleFieldsFields, audioSampleEntryFields)
        {
            Parameter.RequiresNotNull(elementaryStreamDescriptorBox);
            this.ElementaryStreamDescriptorBox = elementaryStreamDescriptorBox;
        }

        public override BoxType Type => BoxType.Mp4AudioSampleType;

        /// <summary>
        /// The descriptor box size is added to whatever the base entry counts for its header and
        /// fields.
        /// </summary>
        public override ulong Size => base.Size + this.ElementaryStreamDescriptorBox.Size;

        public ElementaryStreamDescriptorBox ElementaryStreamDescriptorBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            // The base header and fields come first so that the descriptor box lands after them,
            // in the same order Deserialize reads them.
            base.Serialize(target);

            this.ElementaryStreamDescriptorBox.Serialize(target);
        }

        public static Mp4AudioSampleEntry Deserialize(ByteArraySpan source)
        {
            var byteSequenceReader = new ByteSequenceReader(source);
            var sampleFieldsFields = SampleEntryFields.Deserialize(byteSequenceReader);
            var audioSampleEntryFields = AudioSampleEntryFields.Deserialize(byteSequenceReader);
            ElementaryStreamDescriptorBox elementaryStreamDescriptorBox = null;

            // Each pass reads one child box header and then exactly its body, so the loop ends
            // cleanly only when the last box ends at the end of the source.
            while (byteSequenceReader.RemainingBytes > 0)
            {
                var baseBox = BaseBoxFields.Deserialize(byteSequenceReader);
                // The body length is the box size minus its header. For example, a 40-byte box
                // with an 8-byte header leaves 32 bytes.
                var boxSpan = byteSequenceReader.Read((uint)(baseBox.BoxSize - baseBox.FieldsSize));

                if (baseBox.Type == BoxType.ElementaryStreamDescriptorType)
                {
                    // A second descriptor box would replace the first.
                    elementaryStreamDescriptorBox = ElementaryStreamDescriptorBox.Deserialize(boxSpan);
                }
                else
                {
                    // Any other child box type fails the whole parse.
                    throw new MediaException($"Unknown BoxType: {baseBox.Type}");
                }
            }

            // A source with no child boxes reaches this point with a null descriptor, and the
            // private constructor also requires the descriptor to be non-null.
            ThrowIfMissingBox(elementaryStreamDescriptorBox, BoxType.ElementaryStreamDescriptorType);

            return new Mp4AudioSampleEntry(sampleFieldsFields, audioSampleEntryFields, elementaryStreamDescriptorBox);
        }
    }
}
