/*
 * Writes primitives and byte runs into a fixed, caller-supplied array at a moving index, handing
 * the byte-order encoding to an IByteReaderWriter. Each write first checks that enough room
 * remains and throws ByteSerializationException otherwise. It then writes and advances the index
 * by the size written. The array never grows. Position lets callers seek within the array.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Serialization.Private
{
	internal class ByteSerializer : ISeekableSerializer
	{
		private readonly IByteReaderWriter byteReaderWriter;
		private readonly byte[] target;
		/// <summary>
		/// Next index to write; it starts at startIndex and reaches target.Length once the array is
		/// full.
		/// </summary>
		private uint targetIndex;

		public ByteSerializer(IByteReaderWriter byteReaderWriter, byte[] target)
		: this(byteReaderWriter, target, 0)
		{
		}

		public ByteSerializer(IByteReaderWriter byteReaderWriter, byte[] target, uint startIndex)
		{
			this.byteReaderWriter = byteReaderWriter;
			this.target = target;
			this.targetIndex = startIndex;
		}

		public uint Position
		{
			get
			{
				return targetIndex;
			}
			set
			{
				// Only indices inside the array are accepted; for a 10-byte target, 9 is the
				// highest allowed position.
				if (value >= this.target.Length)
				{
					throw new ByteSerializationException($"Not enough bytes in target array. {value} >= {target.Length}");
				}

				this.targetIndex = value;
			}
		}

		public void Write(sbyte value)
		{
			// The lambda binds to the byteReaderWriter overload that matches the parameter type,
			// so each primitive Write follows this same pattern with its own size constant.
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.SByteSize);
		}

		public void Write(byte value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.ByteSize);
		}

		public void Write(byte[] value)
		{
			// Checking before writing means a write that fails leaves both the target and the
			// index unchanged.
			ThrowIfNotEnoughRemainingBytes((uint)value.Length);
			byteReaderWriter.Write(target, targetIndex, value);
			targetIndex += (uint)value.Length;
		}

		public void Write(byte[] value, uint index, uint count)
		{
			// Example: for a 5-byte value, index 3 with count 2 passes both checks, while count 3
			// fails the second.
			Parameter.Requires(index < value.Length, "{0} {1}", index, value.Length);
			Parameter.Requires(index + count <= value.Length, "{0} {1} {2}", index, count, value.Length);
			ThrowIfNotEnoughRemainingBytes(count);
			// Copies directly, bypassing byteReaderWriter.
			Array.Copy(value, index, target, targetIndex, count);
			targetIndex += count;
		}

		public void Write(IReadOnlyList<byte> value)
		{
			ThrowIfNotEnoughRemainingBytes((uint)value.Count);
			// The list is copied into an array first, because the reader-writer only accepts
			// arrays.
			byteReaderWriter.Write(target, targetIndex, value.ToArray());
			targetIndex += (uint)value.Count;
		}

		public void Write(short value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.Int16Size);
		}

		public void Write(ushort value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.UInt16Size);
		}

		public void Write(uint value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.UInt32Size);
		}

		public void Write(int value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.Int32Size);
		}

		public void Write(long value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.Int64Size);
		}

		public void Write(ulong value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.UInt64Size);
		}

		public void Write(float value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.SingleSize);
		}

		public void Write(double value)
		{
			Write((targetArray, targetArrayIndex, valueParam) => byteReaderWriter.Write(targetArray, targetArrayIndex, valueParam), value, TypeByteSizes.DoubleSize);
		}

		/// <summary>
		/// Checks for room, writes through func, asserts that the reported size matches the
		/// expected one, then advances. Example: with a 10-byte target at index 6, writing an int
		/// needs 4 bytes; 6+4=10 passes and the index becomes 10, so any further write throws.
		/// </summary>
		private void Write<T>(Func<byte[], uint, T, uint> func, T value, uint numberBytes)
		{
			ThrowIfNotEnoughRemainingBytes(numberBytes);
			uint bytesWritten = func(target, targetIndex, value);
			Asserter.Requires(bytesWritten == numberBytes);
			targetIndex += bytesWritten;
		}

		private void ThrowIfNotEnoughRemainingBytes(uint numberBytes)
		{
			if (targetIndex + numberBytes > target.Length)
			{
				throw new ByteSerializationException(
					$"Not enough remaining bytes in target array. ",
					$"{targetIndex} + {numberBytes} > {target.Length}");
			}
		}
	}
}
