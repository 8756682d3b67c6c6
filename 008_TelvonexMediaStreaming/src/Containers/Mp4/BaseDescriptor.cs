using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// A common base descriptor class. It has a common header containing the tag and size fields of a descriptor.
    /// </summary>
    internal abstract class BaseDescriptor
    {
        /// <summary>
        /// Header is one tag byte plus one size byte, so Size assumes the content size fits in a
        /// single byte with the high bit clear.
        /// </summary>
        private const int SizeOfDescriptorHeader = 2;

        /// <summary>
        /// The Elementary Stream Descriptor tag for this specific descriptor.
        /// </summary>
        public abstract ElementaryStreamDescriptorTag Tag { get; }

        /// <summary>
        /// Gets the size of the content of this descriptor. A complete descriptor instance should be serialized 
        /// to a <see cref="ByteSequenceWriter"/> using <see cref="Serialize"/>.
        /// </summary>
        public abstract byte ContentSize { get; }

        /// <summary>
        /// Gets the total size of this descriptor.
        /// </summary>
        public byte Size
        {
            get
            {
                // The byte cast wraps silently, so a content size above 253 yields a wrong total
                // without any error.
                return (byte)(SizeOfDescriptorHeader + ContentSize);
            }
        }

        /// <summary>
        /// Serializes this descriptor to a specified <see cref="ByteSequenceWriter"/>.
        /// </summary>
        /// <param name="target">The target byte sequence writer.</param>
        public virtual void Serialize(ByteSequenceWriter target)
        {
            // ISO/IEC 14496-1 7.3.2.6.1
            target.Write((byte)Tag);
            // ContentSize is written as one raw byte, never with the 0x80 continuation form that
            // BaseDescriptorFields accepts on reading.
            target.Write(ContentSize);
        }
    }
}
