using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming.Serialization
{
    /// <summary>
    /// Writes bytes to the backing byte array.
    /// <para>
    /// It starts at the specified index and ends at the last inclusive index of the backing byte array.
    /// </para>
    /// </summary>
    public class ByteSequenceWriter
    {
        private readonly byte[] data;
        private readonly uint end;
        private uint position;

        /// <summary>
        /// Creates a new instance that writes to the whole backing byte array.
        /// </summary>
        /// <param name="data">Bytearray that is written to.</param>
        public ByteSequenceWriter(byte[] data)
            : this(data, 0, (uint)data.Length)
        {
        }

        /// <summary>
        /// Creates a new instance that writes to the backing byte array.
        /// <para>Writing begins at the given <paramref name="index"/> and ends after <paramref name="length"/> bytes.</para>
        /// </summary>
        /// <param name="data">Bytearray that is written to.</param>
        /// <param name="index">Index where storing starts.</param>
        /// <param name="length">Number of bytes being stored.</param>
        public ByteSequenceWriter(byte[] data, uint index, uint length)
        {
            Parameter.RequiresNotNull(data);
            // The region from index to index plus length must lie within data.
            Parameter.Requires(index + length <= data.Length);

            this.data = data;
            position = index;
            // end is one past the last writable index, so RemainingBytes is end minus position.
            // For example, index 4 and length 10 give end 14 and 10 remaining bytes.
            end = index + length;
        }

        /// <summary>
        /// Indicates how many bytes are still available to be written.
        /// </summary>
        public uint RemainingBytes => end - position;

        /// <summary>
        /// Writes an byte value to the backing buffer and advances the position.
        /// </summary>
        /// <param name="value">Byte to store.</param>
        public void Write(byte value)
        {
            // Only the array bounds are checked here, not end; ThrowIfNotEnoughBytesAvailable is
            // the separate check against end.
            data[position++] = value;
        }

        /// <summary>
        /// Writes a range of bytes to the backing buffer and advances the position.
        /// </summary>
        /// <param name="bytes">Bytes to store.</param>
        /// <param name="index">Index in <paramref name="bytes"/> where copying starts.</param>
        /// <param name="length">Number of bytes to store.</param>
        public void Write(IReadOnlyList<byte> bytes, uint index, uint length)
        {
            // A byte[] is copied from directly; any other list is first copied into a new array.
            Array.Copy(bytes as byte[] ?? bytes.ToArray(), index, data, position, length);
            position += length;
        }

        /// <summary>
        /// Writes all given bytes to the backing buffer and advances the position.
        /// </summary>
        /// <param name="bytes">Bytes to store.</param>
        public void Write(byte[] bytes)
        {
            Array.Copy(bytes, 0, data, position, bytes.Length);
            position += (uint)bytes.Length;
        }

        /// <summary>
        /// Each encoded byte goes through Write, so position advances by the length of the
        /// encoding.
        /// </summary>
        public void WriteLeb128(uint value)
        {
            foreach (var b in Leb128Helper.GetLeb128Bytes(value))
                Write(b);
        }

        /// <summary>
        /// Throws an ArgumentException if there are fewer bytes available in the
        /// backing buffer than <paramref name="numberBytes"/>
        /// </summary>
        /// <param name="numberBytes">Number of bytes to check whether they can be retrieved.</param>
        public void ThrowIfNotEnoughBytesAvailable(ulong numberBytes)
        {
            // RemainingBytes is widened to ulong here, so a request larger than uint.MaxValue is
            // compared in full and is not truncated.
            if (numberBytes > RemainingBytes)
            {
                throw new ByteSerializationMediaException(
                    $"Not enough remaining bytes available. " +
                    $"Number of requested bytes: {numberBytes}, position: {position}, " +
                    $"end: {end}");
            }
        }
    }
}
