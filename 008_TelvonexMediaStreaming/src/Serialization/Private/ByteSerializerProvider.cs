namespace Telvonex.MediaStreaming.Serialization.Private
{
    using Telvonex.Core.Contracts;

    /// <summary>
    ///    Provides byte serializers.
    /// </summary>
    internal class ByteSerializerProvider : IByteSerializerProvider 
    {
        /// <summary>
        /// The same reader/writer instances serve both orders and are shared by every serializer
        /// this provider creates.
        /// </summary>
        readonly IBigEndianByteReaderWriter bigEndianByteReaderWriter;
        readonly ILittleEndianByteReaderWriter littleEndianByteReaderWriter;

        /// <summary>
        ///    Initializes an instance of <see cref="Telvonex.MediaStreaming.Serialization.Private.ByteSerializerProvider"/> class.
        /// </summary>
        /// <param name="bigEndianByteReaderWriter">The big-endian byte reader/writer.</param> 
        /// <param name="littleEndianByteReaderWriter">The little-endian byte reader/writer.</param>
        public ByteSerializerProvider(IBigEndianByteReaderWriter bigEndianByteReaderWriter, ILittleEndianByteReaderWriter littleEndianByteReaderWriter)
        {
            this.bigEndianByteReaderWriter = bigEndianByteReaderWriter;
            this.littleEndianByteReaderWriter = littleEndianByteReaderWriter;
        }
        
        /// <summary>
        ///    Provides a byte serializer for the given endianness.
        /// </summary>
        /// <param name="endianness">The endianness of the source.</param>
        /// <param name="target">The byte target.</param>
        /// <returns>The serializer.</returns>
        public ISeekableSerializer ProvideByteSerializer(Endianness endianness, byte[] target)
        {
            // Each call returns a new serializer over the caller's array; the bytes are written
            // into that array in place.
            switch (endianness)
            {
                case Endianness.BigEndian:
                    return new ByteSerializer(this.bigEndianByteReaderWriter, target);

                case Endianness.LittleEndian:
                    return new ByteSerializer(this.littleEndianByteReaderWriter, target);

                default:
                    // An endianness value that is not defined throws instead of choosing an order
                    // silently.
                    throw Asserter.FailException("Unknown endianness: {0}", endianness);
            }
        }

        /// <summary>
        ///    Provides a byte serializer for the given endianness.
        /// </summary>
        /// <param name="endianness">The endianness of the source.</param>
        /// <param name="target">The byte target.</param>
        /// <param name="startIndex">The index at which to start to write within the target array.</param>
        /// <returns>The serializer.</returns>
        public ISeekableSerializer ProvideByteSerializer(Endianness endianness, byte[] target, uint startIndex)
        {
            // Writing starts at startIndex; any check of that index is left to the ByteSerializer
            // constructor.
            switch (endianness)
            {
                case Endianness.BigEndian:
                    return new ByteSerializer(this.bigEndianByteReaderWriter, target, startIndex);

                case Endianness.LittleEndian:
                    return new ByteSerializer(this.littleEndianByteReaderWriter, target, startIndex);

                default:
                    // The same unknown-endianness rule applies to this overload.
                    throw Asserter.FailException("Unknown endianness: {0}", endianness);
            }
        }
    }
}
