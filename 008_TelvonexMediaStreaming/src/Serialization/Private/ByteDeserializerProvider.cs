namespace Telvonex.MediaStreaming.Serialization.Private
{
    using Telvonex.Core.Contracts;

    /// <summary>
    ///    Provides byte deserializers.
    /// </summary>
    internal class ByteDeserializerProvider : IByteDeserializerProvider
    {
        /// <summary>
        /// Both readers/writers are injected and kept; each call picks one by endianness, and the
        /// source array is not copied.
        /// </summary>
        readonly IBigEndianByteReaderWriter bigEndianByteReaderWriter;
        readonly ILittleEndianByteReaderWriter littleEndianByteReaderWriter;

        /// <summary>
        ///    Initializes an instance of <see cref="Telvonex.MediaStreaming.Serialization.Private.ByteDeserializerProvider"/> class.
        /// </summary>
        /// <param name="bigEndianByteReaderWriter">The big-endian byte reader/writer.</param>
        /// <param name="littleEndianByteReaderWriter">The little-endian byte reader/writer.</param>
        public ByteDeserializerProvider(IBigEndianByteReaderWriter bigEndianByteReaderWriter, ILittleEndianByteReaderWriter littleEndianByteReaderWriter)
        {
            this.bigEndianByteReaderWriter = bigEndianByteReaderWriter;
            this.littleEndianByteReaderWriter = littleEndianByteReaderWriter;
        }

        /// <summary>
        ///    Provides a byte deserializer for the given endianness.
        /// </summary>
        /// <param name="endianness">The endianness of the source.</param>
        /// <param name="source">The byte source.</param>
        /// <returns>The deserializer.</returns>
        public ISeekableDeserializer ProvideByteDeserializer(Endianness endianness, byte[] source)
        {
            // Each call creates a new deserializer with its own position, starting at index 0.
            switch (endianness)
            {
                case Endianness.BigEndian:
                    return new ByteDeserializer(this.bigEndianByteReaderWriter, source);

                case Endianness.LittleEndian:
                    return new ByteDeserializer(this.littleEndianByteReaderWriter, source);

                default:
                    // Values outside the two known members end up here and throw rather than fall
                    // back to a default order.
                    throw Asserter.FailException("Unknown endianness: {0}", endianness);
            }
        }

        /// <summary>
        ///    Provides a byte deserializer for the given endianness.
        /// </summary>
        /// <param name="endianness">The endianness of the source.</param>
        /// <param name="source">The byte source.</param>
        /// <param name="startIndex">The index at which to start to read from within the source array.</param>
        /// <returns>The deserializer.</returns>
        public ISeekableDeserializer ProvideByteDeserializer(Endianness endianness, byte[] source, uint startIndex)
        {
            // startIndex is checked by the ByteDeserializer constructor, which requires it to be
            // strictly less than the source length.
            switch (endianness)
            {
                case Endianness.BigEndian:
                    return new ByteDeserializer(this.bigEndianByteReaderWriter, source, startIndex);

                case Endianness.LittleEndian:
                    return new ByteDeserializer(this.littleEndianByteReaderWriter, source, startIndex);

                default:
                    throw Asserter.FailException("Unknown endianness: {0}", endianness);
            }
        }
    }
}
