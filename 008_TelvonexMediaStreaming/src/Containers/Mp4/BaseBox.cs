/*
 * Base for MP4 boxes. Size defaults to the bare header and subclasses add their payload, while
 * Serialize writes a header built from the virtual Size and Type before subclasses append their
 * content.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Serialization;

    internal abstract class BaseBox
    {
        public abstract BoxType Type { get; }
        public virtual ulong Size => BaseBoxFields.DefaultFieldsSize;

        public virtual DataSpan Serialize()
        {
            var bytes = new byte[Size];
            Serialize(new ByteSequenceWriter(bytes));
            return bytes;
        }

        /// <summary>
        /// Subclasses call this first, since the box header precedes their payload.
        /// </summary>
        public virtual void Serialize(ByteSequenceWriter target)
        {
            var fields = new BaseBoxFields(Size, Type);
            fields.Serialize(target);
        }

        protected static void ThrowIfMissingBox(BaseBox box, BoxType boxType)
        {
            if (box == null)
            {
                throw new MediaException("Missing mandatory box: {0}", boxType);
            }
        }

        /// <summary>
        /// Zero is the only count that fails.
        /// </summary>
        protected static void ThrowIfEntryCountIsLessThanOne(uint entryCount, BoxType boxType)
        {
            if (entryCount < 1)
            {
                throw new MediaException($"{boxType} requires at least one entry");
            }
        }
    }
}
