/*
 * Base for sample entry boxes: the derived boxes handle their own content, and this class writes
 * the shared sample entry fields right after the base box header. Size adds 6 reserved bytes and
 * the 2-byte data reference index.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    /// <summary>
    /// sample entry.
    /// </summary>
    internal abstract class SampleEntry : BaseBox
    {
        private readonly SampleEntryFields fields;

        protected SampleEntry(SampleEntryFields fields)
        {
            Parameter.RequiresNotNull(fields);

            this.fields = fields;
        }

        /// <inheritdoc/>
        public override ulong Size => base.Size + 6 + sizeof(ushort);

        /// <summary>
        /// Gets the DataReferenceIndex.
        /// </summary>
        public ushort DataReferenceIndex => this.fields.DataReferenceIndex;

        /// <inheritdoc />
        public override void Serialize(ByteSequenceWriter target)
        {
            // The shared fields come before any content that a derived entry writes after calling
            // this method.
            base.Serialize(target);
            this.fields.Serialize(target);
        }
    }
}
