namespace Telvonex.MediaStreaming.Serialization.Private
{
    using Telvonex.Core.Contracts;

    /// <summary>
    ///    This class provides byte reading and writing binary data with big-endian ordering.
    /// </summary>
    /// <remarks>
    ///   Refer to <a href="https://en.wikipedia.org/wiki/Endianness">Endianness</a> for more information about big-endian.
    ///   Bytes are read/written in order: most significant byte is read/written first. Then least significant and lastly
    ///   bytes are read/written in increasing order such that a byte array {0x0A, 0x0B, 0x0C, 0x0D} gives the value 0x0A0B0C0D.
    /// </remarks>
    internal class BigEndianByteReaderWriter : IBigEndianByteReaderWriter
    {

        /// <summary>
        ///    Reads a byte from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<byte> ReadByte(byte[] source, uint sourceIndex)
        {
            // In each guard, index plus size is computed in uint before it is compared with the
            // array length. An index near uint.MaxValue can wrap and pass the check.
            Parameter.Requires(sourceIndex + TypeByteSizes.ByteSize <= source.Length, "{0} {1}", sourceIndex, source.Length);
            return new ByteReadResult<byte>(source[sourceIndex], TypeByteSizes.ByteSize);
        }

        /// <summary>
        ///    Reads a signed byte (SByte) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<sbyte> ReadSByte(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.SByteSize <= source.Length, "{0} {1}", sourceIndex, source.Length);
            return new ByteReadResult<sbyte>((sbyte)source[sourceIndex], TypeByteSizes.SByteSize);
        }

        /// <summary>
        ///    Reads an unsigned 16-bit integer (UInt16) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<ushort> ReadUInt16(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.UInt16Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
            // Example: bytes {0x12, 0x34} give 0x1234. The first byte is shifted into the high
            // half.
            return new ByteReadResult<ushort>((ushort)((source[sourceIndex] << 8) | source[sourceIndex + 1]), TypeByteSizes.UInt16Size);
        }

        /// <summary>
        ///    Reads a signed 16-bit integer (Int16) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<short> ReadInt16(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.Int16Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
            // The result is cast to short, so {0xFF, 0xFE} gives -2.
            return new ByteReadResult<short>((short)((source[sourceIndex] << 8) | source[sourceIndex + 1]), TypeByteSizes.Int16Size);
        }

        /// <summary>
        ///    Reads an unsigned 32-bit integer (UInt32) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<uint> ReadUInt32(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.UInt32Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
            // Each byte is widened to uint before shifting, so a top byte of 0x80 or more is not
            // treated as the sign of an int.
            return new ByteReadResult<uint>(
                ((uint)source[sourceIndex] << 24) |
                ((uint)source[sourceIndex + 1] << 16) |
                ((uint)source[sourceIndex + 2] << 8) |
                 (uint)source[sourceIndex + 3], TypeByteSizes.UInt32Size);
        }

        /// <summary>
        ///    Reads a signed 32-bit integer (Int32) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<int> ReadInt32(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.Int32Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
            // Here the shifts are done in int. A top byte of 0x80 or more sets the sign bit, so
            // {0xFF, 0xFF, 0xFF, 0xFE} gives -2.
            return new ByteReadResult<int>(
                (source[sourceIndex] << 24) |
                (source[sourceIndex + 1] << 16) |
                (source[sourceIndex + 2] << 8) |
                 source[sourceIndex + 3], TypeByteSizes.Int32Size);
        }

        /// <summary>
        ///    Reads an unsigned 64-bit integer (UInt64) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<ulong> ReadUInt64(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.UInt64Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
            // The high four bytes are built as an int, so the top bit can make the value negative.
            // Line 270 reinterprets it as uint before widening, which keeps it from sign-extending
            // into the upper 32 bits.
            var higherOrderPart = (source[sourceIndex] << 24) |
                (source[sourceIndex + 1] << 16) |
                (source[sourceIndex + 2] << 8) |
                 source[sourceIndex + 3];
            // The low four bytes are built as uint so the OR on line 270 puts them in bits 0 to
            // 31.
            var lowerOrderPart = ((uint)source[sourceIndex + 4] << 24) |
                (uint)(source[sourceIndex + 5] << 16) |
                ((uint)source[sourceIndex + 6] << 8) |
                 source[sourceIndex + 7];

            // Example: bytes 00 00 00 01 00 00 00 02 give 0x0000000100000002.
            return new ByteReadResult<ulong>(((ulong)((uint)higherOrderPart) << 32) | lowerOrderPart, TypeByteSizes.UInt64Size);
        }

        /// <summary>
        ///    Reads a signed 64-bit integer (Int64) from the given source.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<long> ReadInt64(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + TypeByteSizes.Int64Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
            var higherOrderPart = (source[sourceIndex] << 24) |
                (source[sourceIndex + 1] << 16) |
                (source[sourceIndex + 2] << 8) |
                 source[sourceIndex + 3];
            var lowerOrderPart = ((uint)source[sourceIndex + 4] << 24) |
                (uint)(source[sourceIndex + 5] << 16) |
                ((uint)source[sourceIndex + 6] << 8) |
                 source[sourceIndex + 7];

            // The 64-bit pattern is assembled unsigned and then cast to long, so a top bit of 1
            // gives a negative result.
            return new ByteReadResult<long>((long)((ulong)((uint)higherOrderPart) << 32) | lowerOrderPart, TypeByteSizes.Int64Size);
        }

        /// <summary>
        ///    Reads a single-precision floating-point value (Single).
        /// </summary>
        /// <param name="source">The byte source</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public unsafe ByteReadResult<float> ReadSingle(byte[] source, uint sourceIndex)
        {
            // Reads the 32-bit pattern in this order and reinterprets its bits as IEEE 754 single;
            // the bits are not converted as a number. The bounds check happens in ReadUInt32.
            var toReturn = ReadUInt32(source, sourceIndex).Value;
            return new ByteReadResult<float>(*(float*)&toReturn, TypeByteSizes.SingleSize);
        }

        /// <summary>
        ///    Reads a double-precision floating-point value (Double).
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <returns>The read result.</returns>
        public unsafe ByteReadResult<double> ReadDouble(byte[] source, uint sourceIndex)
        {
            // The 64-bit pattern is reinterpreted as IEEE 754 double, so byte order is applied to
            // the whole 8 bytes.
            var toReturn = ReadUInt64(source, sourceIndex).Value;
            return new ByteReadResult<double>(*(double*)&toReturn, TypeByteSizes.DoubleSize);
        }

        /// <summary>
        ///    Reads a byte array.
        /// </summary>
        /// <param name="source">The byte source.</param>
        /// <param name="sourceIndex">The source byte index.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <returns>The read result.</returns>
        public ByteReadResult<byte[]> ReadByteArray(byte[] source, uint sourceIndex, uint length)
        {
            // A length of 0 returns an empty array. The result is a copy, so later changes to the
            // source do not affect it.
            Parameter.Requires(sourceIndex + length <= source.Length, "{0} {1} {2}", sourceIndex, length, source.Length);
            var toReturn = new byte[length];
            System.Array.Copy(source, sourceIndex, toReturn, 0, length);
            return new ByteReadResult<byte[]>(toReturn, length);
        }

        /// <summary>
        ///   Writes a byte to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, byte value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.ByteSize <= target.Length, "{0} {1}", targetIndex, target.Length);
            target[targetIndex] = value;
            return TypeByteSizes.ByteSize;
        }

        /// <summary>
        ///   Writes a sbyte value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, sbyte value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.SByteSize <= target.Length, "{0} {1}", targetIndex, target.Length);
            target[targetIndex] = (byte)value;
            return TypeByteSizes.SByteSize;
        }

        /// <summary>
        ///   Writes an unsigned short value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, ushort value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.UInt16Size <= target.Length, "{0} {1}", targetIndex, target.Length);
            // The high byte goes first. Example: 0x1234 is written as {0x12, 0x34}.
            target[targetIndex] = (byte)(value >> 8);
            target[targetIndex + 1] = (byte)(value);
            return TypeByteSizes.UInt16Size;
        }

        /// <summary>
        ///   Writes a short value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, short value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.Int16Size <= target.Length, "{0} {1}", targetIndex, target.Length);
            // The right shift of a negative short keeps the sign, and the cast keeps only the low
            // 8 bits, so -2 is written as {0xFF, 0xFE}.
            target[targetIndex] = (byte)(value >> 8);
            target[targetIndex + 1] = (byte)(value);
            return TypeByteSizes.Int16Size;
        }

        /// <summary>
        ///   Writes an unsigned integer value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, uint value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.UInt32Size <= target.Length, "{0} {1}", targetIndex, target.Length);
            target[targetIndex] = (byte)(value >> 24);
            target[targetIndex + 1] = (byte)(value >> 16);
            target[targetIndex + 2] = (byte)(value >> 8);
            target[targetIndex + 3] = (byte)(value);
            return TypeByteSizes.UInt32Size;
        }

        /// <summary>
        ///   Writes an integer value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, int value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.Int32Size <= target.Length, "{0} {1}", targetIndex, target.Length);
            target[targetIndex] = (byte)(value >> 24);
            target[targetIndex + 1] = (byte)(value >> 16);
            target[targetIndex + 2] = (byte)(value >> 8);
            target[targetIndex + 3] = (byte)(value);
            return TypeByteSizes.Int32Size;
        }

        /// <summary>
        ///   Writes an unsigned long value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, ulong value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.UInt64Size <= target.Length, "{0} {1}", targetIndex, target.Length);
            // The most significant byte goes to the lowest index; each cast keeps only the low 8
            // bits of its shifted value.
            target[targetIndex] = (byte)(value >> 56);
            target[targetIndex + 1] = (byte)(value >> 48);
            target[targetIndex + 2] = (byte)(value >> 40);
            target[targetIndex + 3] = (byte)(value >> 32);
            target[targetIndex + 4] = (byte)(value >> 24);
            target[targetIndex + 5] = (byte)(value >> 16);
            target[targetIndex + 6] = (byte)(value >> 8);
            target[targetIndex + 7] = (byte)(value);
            return TypeByteSizes.UInt64Size;
        }

        /// <summary>
        ///   Writes a long value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, long value)
        {
            Parameter.Requires(targetIndex + TypeByteSizes.Int64Size <= target.Length, "{0} {1}", targetIndex, target.Length);
            target[targetIndex] = (byte)(value >> 56);
            target[targetIndex + 1] = (byte)(value >> 48);
            target[targetIndex + 2] = (byte)(value >> 40);
            target[targetIndex + 3] = (byte)(value >> 32);
            target[targetIndex + 4] = (byte)(value >> 24);
            target[targetIndex + 5] = (byte)(value >> 16);
            target[targetIndex + 6] = (byte)(value >> 8);
            target[targetIndex + 7] = (byte)(value);
            return TypeByteSizes.Int64Size;
        }

        /// <summary>
        ///   Writes a single-precision floating-point value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public unsafe uint Write(byte[] target, uint targetIndex, float value)
        {
            // Writes the raw IEEE 754 bits through the uint overload, which also does the bounds
            // check.
            var toWrite = *(uint*)&value;
            this.Write(target, targetIndex, toWrite);
            return TypeByteSizes.SingleSize;
        }

        /// <summary>
        ///   Writes a double-precision floating-point value to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public unsafe uint Write(byte[] target, uint targetIndex, double value)
        {
            // Writes the raw IEEE 754 bits through the ulong overload, so a round trip with
            // ReadDouble keeps the value bit for bit.
            var toWrite = *(ulong*)&value;
            this.Write(target, targetIndex, toWrite);
            return TypeByteSizes.DoubleSize;
        }

        /// <summary>
        ///   Writes a byte array to the given target byte array.
        /// </summary>
        /// <param name="target">The target byte array.</param>
        /// <param name="targetIndex">The target index at which to write the given value.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>The length written.</returns>
        public uint Write(byte[] target, uint targetIndex, byte[] value)
        {
            // An empty value writes nothing and returns 0. This is a raw copy with no length
            // prefix.
            Parameter.Requires(targetIndex + value.Length <= target.Length, "{0} {1} {2}", targetIndex, value.Length, target.Length);
            System.Array.Copy(value, 0, target, targetIndex, value.Length);
            return (uint)value.Length;
        }
    }
}
