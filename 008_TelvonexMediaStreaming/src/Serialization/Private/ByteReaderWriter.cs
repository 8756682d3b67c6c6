/*
 * Reads and writes primitive values and byte arrays at a given offset in a byte array, in
 * little-endian order built from shifts. Each read returns the value with the number of bytes
 * consumed, and each write returns the number of bytes produced, so a caller can advance its own
 * index by that count between calls. Every method first checks through Parameter.Requires that the
 * whole value fits between the index and the end of the array. Floating-point values move as their
 * raw IEEE 754 bit patterns through unsafe pointer casts, not through numeric conversion.
 */
using System;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Serialization.Private
{
    /// <summary>
    /// Holds no fields, so each result depends only on the arguments passed in.
    /// </summary>
    internal class ByteReaderWriter : IByteReaderWriter
    {
        public ByteReadResult<bool> ReadBoolean(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + 1 <= source.Length);
            // Any nonzero byte reads as true, which matches Write(bool) storing 1 for true and 0
            // for false.
            return new ByteReadResult<bool>(source[sourceIndex] != 0, (uint)sizeof(byte));
        }

        public ByteReadResult<byte> ReadByte(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + 1 <= source.Length);
            return new ByteReadResult<byte>(source[sourceIndex], (uint)sizeof(byte));
        }

        public ByteReadResult<sbyte> ReadSByte(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + 1 <= source.Length);
            // The cast reinterprets the byte's bits, so 0xFF reads as -1 and 0x80 as -128.
            return new ByteReadResult<sbyte>((sbyte)source[sourceIndex], (uint)sizeof(sbyte));
        }

        public ByteReadResult<ushort> ReadUInt16(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(ushort) <= source.Length);
            // Low byte first: bytes 0x34, 0x12 give 0x1234. The shift happens in int, and the cast
            // keeps the low 16 bits.
            return new ByteReadResult<ushort>((ushort)(source[sourceIndex] | source[sourceIndex + 1] << 8), (uint)sizeof(ushort));
        }

        public ByteReadResult<short> ReadInt16(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(short) <= source.Length);
            // Same layout as ReadUInt16, but the short cast makes a high byte of 0x80 or more
            // negative, so bytes 0xFF, 0xFF give -1.
            return new ByteReadResult<short>((short)(source[sourceIndex] | source[sourceIndex + 1] << 8), (uint)sizeof(short));
        }

        public ByteReadResult<uint> ReadUInt32(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(uint) <= source.Length);
            // The shifted bytes are widened to uint, so the result is unsigned; bytes 0x78, 0x56,
            // 0x34, 0x12 give 0x12345678.
            return new ByteReadResult<uint>((source[sourceIndex] | (uint)source[sourceIndex + 1] << 8 | (uint)source[sourceIndex + 2] << 16 | (uint)source[sourceIndex + 3] << 24), (uint)sizeof(uint));
        }

        public ByteReadResult<int> ReadInt32(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(int) <= source.Length);
            // Built in int arithmetic, so the fourth byte shifted by 24 fills the sign bit; bytes
            // 0xFF, 0xFF, 0xFF, 0xFF give -1.
            return new ByteReadResult<int>((source[sourceIndex] | source[sourceIndex + 1] << 8 | source[sourceIndex + 2] << 16 | source[sourceIndex + 3] << 24), (uint)sizeof(int));
        }

        public ByteReadResult<ulong> ReadUInt64(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(ulong) <= source.Length);
            // Built in int, so low is negative when its top byte is 0x80 or more; the (uint) cast
            // below restores the unsigned 32-bit pattern before the halves are combined.
            var low = source[sourceIndex] | source[sourceIndex + 1] << 8 | source[sourceIndex + 2] << 16 | source[sourceIndex + 3] << 24;
            // The uint operands make high a uint, so it widens to ulong without sign extension.
            var high = source[sourceIndex + 4] | (uint)source[sourceIndex + 5] << 8 | (uint)source[sourceIndex + 6] << 16 | (uint)source[sourceIndex + 7] << 24;
            // Example: bytes 01 00 00 00 02 00 00 00 give 0x0000000200000001.
            return new ByteReadResult<ulong>((uint)low | ((ulong)high << 32), (uint)sizeof(ulong));
        }

        public ByteReadResult<long> ReadInt64(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(long) <= source.Length);
            var low = source[sourceIndex] | source[sourceIndex + 1] << 8 | source[sourceIndex + 2] << 16 | source[sourceIndex + 3] << 24;
            var high = source[sourceIndex + 4] | (uint)source[sourceIndex + 5] << 8 | (uint)source[sourceIndex + 6] << 16 | (uint)source[sourceIndex + 7] << 24;
            // The shift by 32 puts the top bit of the last byte into bit 63, so a last byte of
            // 0x80 or more makes the result negative.
            return new ByteReadResult<long>((uint)low | ((long)high << 32), (uint)sizeof(long));
        }

        public unsafe ByteReadResult<float> ReadSingle(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(float) <= source.Length);
            // The four bytes are joined into an int only to hold their bit pattern.
            var tmpValue = (source[sourceIndex] | source[sourceIndex + 1] << 8 | source[sourceIndex + 2] << 16 | source[sourceIndex + 3] << 24);
            // Reinterprets those 32 bits as a float without numeric conversion: bytes 00 00 80 3F
            // give 0x3F800000, which is 1.0f.
            var returnValue = *(float*)(&tmpValue);
            return new ByteReadResult<float>(returnValue, (uint)sizeof(float));
        }

        public unsafe ByteReadResult<double> ReadDouble(byte[] source, uint sourceIndex)
        {
            Parameter.Requires(sourceIndex + sizeof(double) <= source.Length);
            var low = source[sourceIndex] | source[sourceIndex + 1] << 8 | source[sourceIndex + 2] << 16 | source[sourceIndex + 3] << 24;
            var high = source[sourceIndex + 4] | (uint)source[sourceIndex + 5] << 8 | (uint)source[sourceIndex + 6] << 16 | (uint)source[sourceIndex + 7] << 24;
            // Joins both halves into one 64-bit pattern before reinterpretation; bytes 00 00 00 00
            // 00 00 F0 3F read as 1.0.
            var tmpValue = (uint)low | (ulong)high << 32;
            var returnValue = *(double*)(&tmpValue);
            return new ByteReadResult<double>(returnValue, (uint)sizeof(double));
        }

        public ByteReadResult<byte[]> ReadByteArray(byte[] source, uint sourceIndex, uint length)
        {
            Parameter.Requires(sourceIndex + length <= source.Length);
            // Returns a new copy, so later changes to source do not affect the result. A length of
            // 0 yields an empty array and consumes 0 bytes.
            var returnValue = new byte[length];
            Array.Copy(source, sourceIndex, returnValue, 0, length);
            return new ByteReadResult<byte[]>(returnValue, length);
        }

        public uint Write(byte[] target, uint targetIndex, bool value)
        {
            Parameter.Requires(targetIndex + sizeof(byte) <= target.Length);
            // Stores exactly 1 or 0, so ReadBoolean reads back the same value.
            target[targetIndex] = (byte)(value ? 1 : 0);
            return (uint)sizeof(byte);
        }

        public uint Write(byte[] target, uint targetIndex, byte value)
        {
            Parameter.Requires(targetIndex + sizeof(byte) <= target.Length);
            target[targetIndex] = value;
            return (uint)sizeof(byte);
        }

        public uint Write(byte[] target, uint targetIndex, sbyte value)
        {
            Parameter.Requires(targetIndex + sizeof(byte) <= target.Length);
            target[targetIndex] = (byte)value;
            return (uint)sizeof(byte);
        }

        public uint Write(byte[] target, uint targetIndex, ushort value)
        {
            Parameter.Requires(targetIndex + sizeof(ushort) <= target.Length);
            // Least significant byte goes first, the mirror of ReadUInt16: 0x1234 is written as
            // 0x34, 0x12.
            target[targetIndex] = (byte)value;
            target[targetIndex + 1] = (byte)(value >> 8);
            return (uint)sizeof(ushort);
        }

        public uint Write(byte[] target, uint targetIndex, short value)
        {
            Parameter.Requires(targetIndex + sizeof(short) <= target.Length);
            // Each byte cast keeps only the low eight bits of the shifted value, so -1 is written
            // as 0xFF, 0xFF.
            target[targetIndex] = (byte)value;
            target[targetIndex + 1] = (byte)(value >> 8);
            return (uint)sizeof(short);
        }

        public uint Write(byte[] target, uint targetIndex, uint value)
        {
            Parameter.Requires(targetIndex + sizeof(uint) <= target.Length);
            target[targetIndex] = (byte)value;
            target[targetIndex + 1] = (byte)(value >> 8);
            target[targetIndex + 2] = (byte)(value >> 16);
            target[targetIndex + 3] = (byte)(value >> 24);
            return (uint)sizeof(uint);
        }

        public uint Write(byte[] target, uint targetIndex, int value)
        {
            Parameter.Requires(targetIndex + sizeof(int) <= target.Length);
            target[targetIndex] = (byte)value;
            target[targetIndex + 1] = (byte)(value >> 8);
            target[targetIndex + 2] = (byte)(value >> 16);
            target[targetIndex + 3] = (byte)(value >> 24);
            return (uint)sizeof(int);
        }

        public uint Write(byte[] target, uint targetIndex, ulong value)
        {
            Parameter.Requires(targetIndex + sizeof(ulong) <= target.Length);
            target[targetIndex] = (byte)value;
            target[targetIndex + 1] = (byte)(value >> 8);
            target[targetIndex + 2] = (byte)(value >> 16);
            target[targetIndex + 3] = (byte)(value >> 24);
            target[targetIndex + 4] = (byte)(value >> 32);
            target[targetIndex + 5] = (byte)(value >> 40);
            target[targetIndex + 6] = (byte)(value >> 48);
            target[targetIndex + 7] = (byte)(value >> 56);
            return (uint)sizeof(ulong);
        }

        public uint Write(byte[] target, uint targetIndex, long value)
        {
            Parameter.Requires(targetIndex + sizeof(long) <= target.Length);
            target[targetIndex] = (byte)value;
            target[targetIndex + 1] = (byte)(value >> 8);
            target[targetIndex + 2] = (byte)(value >> 16);
            target[targetIndex + 3] = (byte)(value >> 24);
            target[targetIndex + 4] = (byte)(value >> 32);
            target[targetIndex + 5] = (byte)(value >> 40);
            target[targetIndex + 6] = (byte)(value >> 48);
            target[targetIndex + 7] = (byte)(value >> 56);
            return (uint)sizeof(long);
        }

        public unsafe uint Write(byte[] target, uint targetIndex, float value)
        {
            Parameter.Requires(targetIndex + sizeof(float) <= target.Length);
            // Takes the float's raw bits as a uint so they can be split into bytes; 1.0f becomes
            // 0x3F800000 and is written as 00 00 80 3F, which ReadSingle reads back unchanged.
            var tmpValue = *(uint*)(&value);
            target[targetIndex] = (byte)tmpValue;
            target[targetIndex + 1] = (byte)(tmpValue >> 8);
            target[targetIndex + 2] = (byte)(tmpValue >> 16);
            target[targetIndex + 3] = (byte)(tmpValue >> 24);
            return (uint)sizeof(float);
        }

        public unsafe uint Write(byte[] target, uint targetIndex, double value)
        {
            Parameter.Requires(targetIndex + sizeof(double) <= target.Length);
            // Same bit reinterpretation for double; 1.0 is written as 00 00 00 00 00 00 F0 3F.
            var tmpValue = *(ulong*)(&value);
            target[targetIndex] = (byte)tmpValue;
            target[targetIndex + 1] = (byte)(tmpValue >> 8);
            target[targetIndex + 2] = (byte)(tmpValue >> 16);
            target[targetIndex + 3] = (byte)(tmpValue >> 24);
            target[targetIndex + 4] = (byte)(tmpValue >> 32);
            target[targetIndex + 5] = (byte)(tmpValue >> 40);
            target[targetIndex + 6] = (byte)(tmpValue >> 48);
            target[targetIndex + 7] = (byte)(tmpValue >> 56);
            return (uint)sizeof(double);
        }

        public uint Write(byte[] target, uint targetIndex, byte[] value)
        {
            // The whole of value is copied and its length is the returned count; an empty array
            // writes nothing and returns 0.
            Parameter.Requires(targetIndex + value.Length <= target.Length);
            Array.Copy(value, 0, target, targetIndex, value.Length);
            return (uint)value.Length;
        }
    }
}
