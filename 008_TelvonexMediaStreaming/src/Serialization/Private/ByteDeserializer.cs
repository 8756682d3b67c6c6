namespace Telvonex.MediaStreaming.Serialization.Private
{
    using System;
    using Telvonex.Core.Contracts;

    /// <summary>
    ///    Provides byte deserializing of binary data.
    /// </summary>
    internal class ByteDeserializer : ISeekableDeserializer
    {
        /// <summary>
        /// The byte order comes only from this reader/writer; the class itself is independent of
        /// order.
        /// </summary>
        readonly IByteReaderWriter byteReaderWriter;

        /// <summary>
        /// Kept by reference, so changes the caller makes to the array after construction show up
        /// in later reads.
        /// </summary>
        readonly byte[] source;

        uint sourceIndex;

        /// <summary>
        ///   Initializes an instance of <see cref="Telvonex.MediaStreaming.Serialization.Private.ByteDeserializer"/> class.
        /// </summary>
        /// <param name="byteReaderWriter">The byte reader/writer.</param> 
        /// <param name="source">The source.</param>
        public ByteDeserializer(IByteReaderWriter byteReaderWriter, byte[] source)
            : this(byteReaderWriter, source, 0)
        { }

        /// <summary>
        ///   Initializes an instance of <see cref="Telvonex.MediaStreaming.Serialization.Private.ByteDeserializer"/> class.
        /// </summary>
        /// <param name="byteReaderWriter">The byte reader/writer.</param> 
        /// <param name="source">The source.</param>
        /// <param name="startIndex">The index at which to start to read from within the source array.</param>
        public ByteDeserializer(IByteReaderWriter byteReaderWriter, byte[] source, uint startIndex)
        {
            Parameter.RequiresNotNull(source);
            // Because startIndex must be less than the length, an empty source array is rejected
            // even with start index 0.
            Parameter.Requires(startIndex < source.Length);

            this.byteReaderWriter = byteReaderWriter;
            this.source = source;
            this.sourceIndex = startIndex;
        }

        /// <summary>
        ///   Gets or sets the current position in the underlying source array.
        /// </summary>
        public uint Position
        {
            get { return this.sourceIndex; }
            set
            {
                // The same strict bound as the constructor applies. Positioning exactly at the end
                // is not allowed, even though reads can leave the index there.
                if (value >= this.source.Length)
                {
                    throw new ByteSerializationException($"Not enough bytes in source array. {value} >= {this.source.Length}");
                }

                this.sourceIndex = value;
            }
        }

        /// <summary>
        ///   Reads a signed byte (SByte) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public sbyte ReadSByte()
        {
            return this.Read<sbyte>(this.byteReaderWriter.ReadSByte, TypeByteSizes.SByteSize);
        }

        /// <summary>
        ///   Reads a byte at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public byte ReadByte()
        {
            return this.Read<byte>(this.byteReaderWriter.ReadByte, TypeByteSizes.ByteSize);
        }

        /// <summary>
        ///   Reads a byte array at the current position.
        /// </summary>
        /// <param name="length">The number of bytes to read.</param>
        /// <returns>The read value.</returns>
        public byte[] ReadBytes(uint length)
        {
            // This check runs before the reader/writer's own check so that a shortfall raises
            // ByteSerializationException rather than a parameter failure.
            this.ThrowIfNotEnoughRemainingBytes(length);

            var toReturn = this.byteReaderWriter.ReadByteArray(this.source, this.sourceIndex, length).Value;
            // The index is moved by the requested length only after the copy succeeds.
            this.sourceIndex += length;
            return toReturn;
        }

        /// <summary>
        ///   Reads a byte array at the current position.
        /// </summary>
        /// <param name="destination">The destination where to should the read bytes be written.</param>
        /// <param name="index">The start index to of the destination array at which write started.</param>
        /// <param name="count">The number of bytes to read.</param>
        public void ReadBytes(byte[] destination, uint index, uint count)
        {
            // This rejects index equal to the destination length, so a zero-count read at the end
            // of the destination throws.
            Parameter.Requires(index < destination.Length, "{0} {1}", index, destination.Length);
            Parameter.Requires(index + count <= destination.Length, "{0} {1} {2}", index, count, destination.Length);
            this.ThrowIfNotEnoughRemainingBytes(count);

            Array.Copy(this.source, this.sourceIndex, destination, index, count);
            this.sourceIndex += count;
        }

        /// <summary>
        ///   Reads an short value (Int16) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public short ReadInt16()
        {
            return this.Read<short>(this.byteReaderWriter.ReadInt16, TypeByteSizes.Int16Size);
        }

        /// <summary>
        ///   Reads an unsigned short value (UInt16) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public ushort ReadUInt16()
        {
            return this.Read<ushort>(this.byteReaderWriter.ReadUInt16, TypeByteSizes.UInt16Size);
        }

        /// <summary>
        ///   Reads an integer value (Int32) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public int ReadInt32()
        {
            return this.Read(this.byteReaderWriter.ReadInt32, TypeByteSizes.Int32Size);
        }
        
        /// <summary>
        ///   Reads an unsigned integer value (UInt32) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public uint ReadUInt32()
        {
            return this.Read<uint>(this.byteReaderWriter.ReadUInt32, TypeByteSizes.UInt32Size);
        }

        /// <summary>
        ///   Reads an long value (Int64) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public long ReadInt64()
        {
            return this.Read<long>(this.byteReaderWriter.ReadInt64, TypeByteSizes.Int64Size);
        }

        /// <summary>
        ///   Reads an unsigned long value (UInt64) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public ulong ReadUInt64()
        {
            return this.Read<ulong>(this.byteReaderWriter.ReadUInt64, TypeByteSizes.UInt64Size);
        }

        /// <summary>
        ///   Reads a single-precision floating-point value (Single) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public float ReadSingle()
        {
            return this.Read<float>(this.byteReaderWriter.ReadSingle, TypeByteSizes.SingleSize);
        }

        /// <summary>
        ///   Reads a double-precision floating-point value (Double) at the current position.
        /// </summary>
        /// <returns>The read value.</returns>
        public double ReadDouble()
        {
            return this.Read<double>(this.byteReaderWriter.ReadDouble, TypeByteSizes.DoubleSize);
        }

        /// <summary>
        /// This is shared by all fixed-size reads: check the room, read at the current index, then
        /// advance. A failed check leaves the position unchanged.
        /// </summary>
        T Read<T>(Func<byte[], uint, ByteReadResult<T>> func, uint numberBytes)
        {
            this.ThrowIfNotEnoughRemainingBytes(numberBytes);

            var toReturn = func(this.source, this.sourceIndex);
            // This catches a reader/writer whose reported size differs from the size checked,
            // which would otherwise desynchronize the position.
            Asserter.Requires(toReturn.NumberBytes == numberBytes);
            this.sourceIndex += toReturn.NumberBytes;
            return toReturn.Value;
        }

        void ThrowIfNotEnoughRemainingBytes(uint numberBytes)
        {
            // The sum is computed in uint before comparing with the length. With a position below
            // the length, it wraps only for counts near uint.MaxValue.
            if (this.sourceIndex + numberBytes > this.source.Length)
            {
                throw new ByteSerializationException(
                    $"Not enough remaining bytes in source array.",
                    $" {this.sourceIndex} + {numberBytes} > {this.source.Length}");
            }
        }
    }
}
