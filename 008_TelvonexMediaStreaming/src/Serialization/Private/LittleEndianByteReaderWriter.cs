/*
 * Encodes and decodes primitives least-significant byte first in a caller-supplied array, keeping
 * no state of its own. Before touching the array, each method checks with Parameter.Requires that
 * the index plus the type size fits. Each method returns that size, alone or inside a
 * ByteReadResult. Float and double are handled by reinterpreting their bits as unsigned integers
 * through unsafe pointer casts and reusing the integer paths.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Serialization;
using Telvonex.MediaStreaming.Serialization.Private;

namespace Telvonex.MediaStreaming.Serialization.Private
{
	internal class LittleEndianByteReaderWriter : ILittleEndianByteReaderWriter
	{
		public ByteReadResult<byte> ReadByte(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.ByteSize <= source.Length, "{0} {1}", sourceIndex, source.Length);
			return new ByteReadResult<byte>(source[sourceIndex], TypeByteSizes.ByteSize);
		}

		public ByteReadResult<sbyte> ReadSByte(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.SByteSize <= source.Length, "{0} {1}", sourceIndex, source.Length);
			// The cast reinterprets the byte as two's complement, so 0xFF reads as -1.
			return new ByteReadResult<sbyte>((sbyte)source[sourceIndex], TypeByteSizes.SByteSize);
		}

		public ByteReadResult<ushort> ReadUInt16(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.UInt16Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
			// Low byte first: bytes 34 12 read as 0x1234.
			return new ByteReadResult<ushort>((ushort)(source[sourceIndex] | source[sourceIndex + 1] << 8), TypeByteSizes.UInt16Size);
		}

		public ByteReadResult<short> ReadInt16(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.Int16Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
			// The cast keeps the low 16 bits, so bytes FF FF read as -1.
			return new ByteReadResult<short>((short)(source[sourceIndex] | source[sourceIndex + 1] << 8), TypeByteSizes.Int16Size);
		}

		public ByteReadResult<uint> ReadUInt32(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.UInt32Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
			// Each byte is cast to uint before shifting, so the byte shifted by 24 stays unsigned.
			return new ByteReadResult<uint>(
				(uint)source[sourceIndex] |
				(uint)source[sourceIndex + 1] << 8 |
				(uint)source[sourceIndex + 2] << 16 |
				(uint)source[sourceIndex + 3] << 24,
				TypeByteSizes.UInt32Size);
		}

		public ByteReadResult<int> ReadInt32(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.Int32Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
			// Shifting the last byte into the top bit gives the sign: bytes 00 00 00 80 read as
			// int.MinValue.
			return new ByteReadResult<int>(
				source[sourceIndex] |
				source[sourceIndex + 1] << 8 |
				source[sourceIndex + 2] << 16 |
				source[sourceIndex + 3] << 24,
				TypeByteSizes.Int32Size);
		}

		public ByteReadResult<ulong> ReadUInt64(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.UInt64Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
			// The value is read as two 32-bit halves; part1 is an int and can be negative.
			int part1 = source[sourceIndex] |
				source[sourceIndex + 1] << 8 |
				source[sourceIndex + 2] << 16 |
				source[sourceIndex + 3] << 24;
			uint part2 = (uint)source[sourceIndex + 4] |
				(uint)source[sourceIndex + 5] << 8 |
				(uint)source[sourceIndex + 6] << 16 |
				(uint)source[sourceIndex + 7] << 24;
			// Casting part1 to uint before widening keeps sign extension out of the upper half.
			// Example: bytes FF FF FF FF 00 00 00 00 give part1 = -1, and the result is 0xFFFFFFFF
			// rather than all ones.
			return new ByteReadResult<ulong>((ulong)((uint)part1) | ((ulong)part2 << 32), TypeByteSizes.UInt64Size);
		}

		public ByteReadResult<long> ReadInt64(byte[] source, uint sourceIndex)
		{
			Parameter.Requires(sourceIndex + TypeByteSizes.Int64Size <= source.Length, "{0} {1}", sourceIndex, source.Length);
			int part1 = source[sourceIndex] |
				source[sourceIndex + 1] << 8 |
				source[sourceIndex + 2] << 16 |
				source[sourceIndex + 3] << 24;
			uint part2 = (uint)source[sourceIndex + 4] |
				(uint)source[sourceIndex + 5] << 8 |
				(uint)source[sourceIndex + 6] << 16 |
				(uint)source[sourceIndex + 7] << 24;
			// Same assembly as ReadUInt64; part2 shifted by 32 supplies the sign bit.
			return new ByteReadResult<long>((long)((uint)part1) | ((long)part2 << 32), TypeByteSizes.Int64Size);
		}

		public unsafe ByteReadResult<float> ReadSingle(byte[] source, uint sourceIndex)
		{
			// Bounds checking happens in ReadUInt32, and the bits are reinterpreted as a float
			// rather than converted numerically.
			ByteReadResult<uint> result = this.ReadUInt32(source, sourceIndex);
			ulong value = result.Value;
			return new ByteReadResult<float>(*(float*)&value, TypeByteSizes.SingleSize);
		}

		public unsafe ByteReadResult<double> ReadDouble(byte[] source, uint sourceIndex)
		{
			ByteReadResult<ulong> result = this.ReadUInt64(source, sourceIndex);
			ulong value = result.Value;
			// The 64 bits read by ReadUInt64 are reinterpreted as a double without numeric
			// conversion.
			return new ByteReadResult<double>(*(double*)&value, TypeByteSizes.DoubleSize);
		}

		public ByteReadResult<byte[]> ReadByteArray(byte[] source, uint sourceIndex, uint length)
		{
			// A length of 0 passes for any index up to source.Length and returns an empty array.
			Parameter.Requires(sourceIndex + length <= source.Length, "{0} {1} {2}", sourceIndex, length, source.Length);
			byte[] resultList = new byte[length];
			Array.Copy(source, sourceIndex, resultList, 0, length);
			return new ByteReadResult<byte[]>(resultList, length);
		}

		public uint Write(byte[] target, uint targetIndex, byte value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.ByteSize <= target.Length, "{0} {1}", targetIndex, target.Length);
			target[targetIndex] = value;
			return TypeByteSizes.ByteSize;
		}

		public uint Write(byte[] target, uint targetIndex, sbyte value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.SByteSize <= target.Length, "{0} {1}", targetIndex, target.Length);
			target[targetIndex] = (byte)value;
			return TypeByteSizes.SByteSize;
		}

		public uint Write(byte[] target, uint targetIndex, ushort value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.UInt16Size <= target.Length, "{0} {1}", targetIndex, target.Length);
			// The byte cast keeps the low 8 bits, so 0x1234 is written as 34 12.
			target[targetIndex] = (byte)value;
			target[targetIndex + 1] = (byte)(value >> 8);
			return TypeByteSizes.UInt16Size;
		}

		public uint Write(byte[] target, uint targetIndex, short value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.Int16Size <= target.Length, "{0} {1}", targetIndex, target.Length);
			// The shift is arithmetic, so -2 is written as FE FF.
			target[targetIndex] = (byte)value;
			target[targetIndex + 1] = (byte)(value >> 8);
			return TypeByteSizes.Int16Size;
		}

		public uint Write(byte[] target, uint targetIndex, uint value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.UInt32Size <= target.Length, "{0} {1}", targetIndex, target.Length);
			// Writes 4 bytes from lowest to highest: 0x12345678 becomes 78 56 34 12.
			target[targetIndex] = (byte)value;
			target[targetIndex + 1] = (byte)(value >> 8);
			target[targetIndex + 2] = (byte)(value >> 16);
			target[targetIndex + 3] = (byte)(value >> 24);
			return TypeByteSizes.UInt32Size;
		}

		public uint Write(byte[] target, uint targetIndex, int value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.Int32Size <= target.Length, "{0} {1}", targetIndex, target.Length);
			target[targetIndex] = (byte)value;
			target[targetIndex + 1] = (byte)(value >> 8);
			target[targetIndex + 2] = (byte)(value >> 16);
			target[targetIndex + 3] = (byte)(value >> 24);
			return TypeByteSizes.Int32Size;
		}

		public uint Write(byte[] target, uint targetIndex, ulong value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.UInt64Size <= target.Length, "{0} {1}", targetIndex, target.Length);
			// Writes 8 bytes, shifting 8 more bits for each position.
			target[targetIndex] = (byte)value;
			target[targetIndex + 1] = (byte)(value >> 8);
			target[targetIndex + 2] = (byte)(value >> 16);
			target[targetIndex + 3] = (byte)(value >> 24);
			target[targetIndex + 4] = (byte)(value >> 32);
			target[targetIndex + 5] = (byte)(value >> 40);
			target[targetIndex + 6] = (byte)(value >> 48);
			target[targetIndex + 7] = (byte)(value >> 56);
			return TypeByteSizes.UInt64Size;
		}

		public uint Write(byte[] target, uint targetIndex, long value)
		{
			Parameter.Requires(targetIndex + TypeByteSizes.Int64Size <= target.Length, "{0} {1}", targetIndex, target.Length);
			target[targetIndex] = (byte)value;
			target[targetIndex + 1] = (byte)(value >> 8);
			target[targetIndex + 2] = (byte)(value >> 16);
			target[targetIndex + 3] = (byte)(value >> 24);
			target[targetIndex + 4] = (byte)(value >> 32);
			target[targetIndex + 5] = (byte)(value >> 40);
			target[targetIndex + 6] = (byte)(value >> 48);
			target[targetIndex + 7] = (byte)(value >> 56);
			return TypeByteSizes.Int64Size;
		}

		public unsafe uint Write(byte[] target, uint targetIndex, float value)
		{
			// Takes the raw bits of the float, so 1.0f becomes 0x3F800000 and is written as 00 00
			// 80 3F; bounds checking happens in the uint overload.
			uint intValue = *(uint*)&value;
			this.Write(target, targetIndex, intValue);
			return TypeByteSizes.SingleSize;
		}

		public unsafe uint Write(byte[] target, uint targetIndex, double value)
		{
			// Takes the raw 64 bits of the double and writes them through the ulong overload,
			// which does the bounds check.
			ulong valueAsUInt64 = *(ulong*)&value;
			this.Write(target, targetIndex, valueAsUInt64);
			return TypeByteSizes.DoubleSize;
		}

		public uint Write(byte[] target, uint targetIndex, byte[] value)
		{
			// The index is widened to long so that adding the length is done in long arithmetic.
			Parameter.Requires((long)targetIndex + value.Length <= target.Length, "{0} {1} {2}", targetIndex, value.Length, target.Length);
			Array.Copy(value, 0, target, targetIndex, value.Length);
			// An empty value writes nothing and returns 0.
			return (uint)value.Length;
		}
	}
}
