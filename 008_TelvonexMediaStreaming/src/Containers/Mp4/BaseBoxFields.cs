/*
 * Reads and writes the header that starts every box: a 32-bit size and a 32-bit type, plus a
 * 64-bit size when the box is larger than uint.MaxValue bytes. The constructor picks the header
 * length from the size, and Serialize writes the matching form. Both Deserialize overloads feed
 * one parser through a function that hands out a reader on demand.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    internal class BaseBoxFields
    {
        private const uint BoxSizeFieldSize = 4u;
        private const uint LargeSizeFieldSize = 8u;
        private const uint BoxTypeFieldSize = 4u;
        /// <summary>
        /// Value placed in the 32-bit size field to show that the real size follows the type as a
        /// 64-bit field.
        /// </summary>
        private const uint LargeSizeId = 1u;

        public BaseBoxFields(ulong boxSize, BoxType type)
        {
            this.BoxSize = boxSize;
            this.Type = type;
            // Example: a box of 5,000,000,000 bytes exceeds 4,294,967,295, so its header takes 4 +
            // 4 + 8 = 16 bytes, while a box of 1,000 bytes takes 8.
            this.FieldsSize = boxSize > uint.MaxValue ? LargeFieldsSize : DefaultFieldsSize;
        }

        /// <summary>
        /// Gets the size of the BoxSize and BoxType fields.
        /// </summary>
        /// <value>
        /// The size of the default base box fields.
        /// </value>
        public static uint DefaultFieldsSize => BoxSizeFieldSize + BoxTypeFieldSize;

        public static uint LargeFieldsSize => DefaultFieldsSize + LargeSizeFieldSize;

        public uint FieldsSize { get; }

        public ulong BoxSize { get; }

        public BoxType Type { get; }

        public DataSpan Serialize()
        {
            // The buffer is sized exactly to the header, so the writer fills it with nothing left
            // over.
            var buffer = new byte[this.FieldsSize];
            var bufferByteSequenceWriter = new ByteSequenceWriter(buffer);

            this.Serialize(bufferByteSequenceWriter);

            return buffer;
        }

        public void Serialize(ByteSequenceWriter target)
        {
            Parameter.RequiresNotNull(target);

            // Box size and largesize fields
            if (this.BoxSize > uint.MaxValue)
            {
                BigEndianSerializer.Serialize(LargeSizeId, target);
                BigEndianSerializer.Serialize((uint)this.Type, target);
                BigEndianSerializer.Serialize(this.BoxSize, target);
            }
            else
            {
                BigEndianSerializer.Serialize((uint)this.BoxSize, target);
                BigEndianSerializer.Serialize((uint)this.Type, target);
            }
        }

        public static BaseBoxFields Deserialize(ProvideDataSpan dataProvider)
        {
            // Only the 8 bytes of the default header are requested at first, because the longer
            // form is not known until the size field has been read.
            var byteSequenceReader = new ByteSequenceReader(dataProvider(DefaultFieldsSize).ToByteArraySpan());
            // Returns the current reader while it still has bytes, and otherwise asks the provider
            // for 8 more. This is how the 64-bit size gets read once the first 8 bytes are used
            // up.
            ByteSequenceReader BufferReaderProvider() =>
                byteSequenceReader.RemainingBytes > 0
                    ? byteSequenceReader
                    : new ByteSequenceReader(dataProvider(DefaultFieldsSize).ToByteArraySpan());

            return DeserializeInternal(BufferReaderProvider);
        }

        public static BaseBoxFields Deserialize(ByteSequenceReader byteSequenceReader)
        {
            ByteSequenceReader BufferReaderProvider() => byteSequenceReader;

            return DeserializeInternal(BufferReaderProvider);
        }

        private static BaseBoxFields DeserializeInternal(Func<ByteSequenceReader> byteSequenceReaderProvider)
        {
            var boxSize = BigEndianDeserializer.DeserializeUInt32(byteSequenceReaderProvider());
            var type = (BoxType)BigEndianDeserializer.DeserializeUInt32(byteSequenceReaderProvider());

            // A zero size field is rejected instead of being read as a box that runs to the end of
            // its data.
            if (boxSize == 0)
            {
                throw new MediaException("Box size 0 is currently not supported by this implementation.");
            }

            if (IsLargeSize(boxSize))
            {
                var largeSizeValue = BigEndianDeserializer.DeserializeUInt64(byteSequenceReaderProvider());

                return new BaseBoxFields(largeSizeValue, type);
            }

            return new BaseBoxFields(boxSize, type);
        }

        private static bool IsLargeSize(uint size)
        {
            return size == LargeSizeId;
        }
    }
}
