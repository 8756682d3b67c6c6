using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Tag and content size read from a descriptor header, used to check the tag and slice out the
    /// content before parsing it.
    /// </summary>
    internal class BaseDescriptorFields
    {
        // The size field in the BaseDescriptor can consist of up to 4 bytes. For each byte the first bit points out
        // if there is another size byte following, to enable 2^7 representations in the 1-byte case. The max size
        // that 4 bytes can represent is 2^27, which is more than ok.
        // In other words if the first bit in the size byte is 1 it means that there is another size byte.
        // Bits 2-7 in the size byte contributes to the max size that can be 28 bits for 4 bytes.
        //
        // This is the order used in the Size Of Instance Variable in 2.6.3.3 in ETSI TS 126 244 V10.3.0.
        //
        // The PadByte constant was chosen to easily see that a bit combination with 1 in the first bit exists.
        // Since only the first bit carries meaning here and there is no check on the following bits why not jump to
        // the bit combination 10000000 = 128.
        private const byte PadByte = 128;

        private BaseDescriptorFields(ElementaryStreamDescriptorTag descriptorTag, byte contentSize)
        {
            DescriptorTag = descriptorTag;
            ContentSize = contentSize;
        }

        public ElementaryStreamDescriptorTag DescriptorTag { get; }

        public byte ContentSize { get; }

        public static BaseDescriptorFields Deserialize(ByteSequenceReader reader)
        {
            // ETSI TS 126 244 V10.3.0 2.6.3.3
            byte tag = reader.Read();
            // Must follow the tag byte, since the size bytes come right after it in the header.
            byte contentSize = GetContentSize(reader);
            return new BaseDescriptorFields((ElementaryStreamDescriptorTag)tag, contentSize);
        }

        private static byte GetContentSize(ByteSequenceReader reader)
        {
            // ETSI TS 126 244 V10.3.0 2.6.3.3

            int size = 0;
            do
            {
                // Each size byte adds its lower 7 bits to the size; the first bit tells if another
                // size byte follows. A multi-byte size such as 0x81 0x10 gives 0x90.
                byte bs = reader.Read();
                size = (size << 7) | (bs & 0x7F);
                if (size > byte.MaxValue)
                {
                    throw new MediaException("Size in Elementary Stream Descriptor is too large");
                }

                if ((bs & PadByte) == 0)
                {
                    return (byte)size;
                }
            }
            while (reader.RemainingBytes > 0);

            // Reached only when every byte up to the end of the input had the first bit set.
            throw new MediaException("Could not find any size in Elementary Stream Descriptor");
        }
    }
}
