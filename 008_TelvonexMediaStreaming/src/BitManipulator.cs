using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    public static class BitManipulator
    {
        public const int BitsInUInt32 = 32;

        /// <summary>
        /// Returns value in host endian format generated from 2 bytes in big endian format.
        /// </summary>
        /// <param name="data">Data collection containing bytes to decode.</param>
        /// <param name="offset">Data collection index to the first byte to decode.</param>
        /// <returns>Value in host endian format.</returns>
        public static ushort BigEndianToUInt16(byte[] data, uint offset)
        {
            Parameter.RequiresNotNull(data);
            // The check also runs for very short arrays; an array of length 0 or 1 needs the
            // offset limit to hold here, or indexing throws.
            Parameter.Requires(offset <= data.Length - 2);

            int localOffset = (int)offset;
            // Example: bytes 0x12, 0x34 give 0x1234.
            return (ushort)((data[offset] << 8) + data[localOffset + 1]);
        }

        /// <summary>
        /// Creates a byte array containing the given value in big endian format.
        /// </summary>
        /// <param name="value">Value to encode.</param>
        /// <returns>Byte array containing the given value in big endian format.</returns>
        public static byte[] UInt16ToBigEndian(ushort value)
        {
            return new byte[]
            {
                (byte)(value >> 8),
                (byte)(value & 0xff)
            };
        }

        /// <summary>
        /// Returns value in host endian format generated from 4 bytes in big endian format.
        /// </summary>
        /// <param name="data">Data collection containing bytes to decode.</param>
        /// <param name="offset">Data collection index to the first byte to decode.</param>
        /// <returns>Value in host endian format.</returns>
        public static uint BigEndianToUInt32(byte[] data, uint offset)
        {
            Parameter.RequiresNotNull(data);
            Parameter.Requires(offset <= data.Length - 4);

            int localOffset = (int)offset;
            // Example: bytes 0x01, 0x02, 0x03, 0x04 give 0x01020304.
            return ((uint)data[localOffset] << 24) + ((uint)data[localOffset + 1] << 16) + ((uint)data[localOffset + 2] << 8) + data[localOffset + 3];
        }

        /// <summary>
        /// Returns the unsigned integer generated from bits in big endian format.
        /// </summary>
        /// <param name="source">Collection containing bits to decode.</param>
        /// <param name="sourceBitIndex">Bit index to the first bit to decode.</param>
        /// <param name="bitLength">The number of bits to decode.</param>
        /// <returns>The decoded integer.</returns>
        public static uint BigEndianToUInt32(byte[] source, uint sourceBitIndex, uint bitLength)
        {
            BigEndianToUInt32CheckArguments(source, sourceBitIndex, bitLength);

            uint result = 0;
            uint remainingBitsToRead = bitLength;
            // The bit index is split into a byte index and the bit offset inside that byte,
            // counted from the most significant bit.
            uint sourceIndex = sourceBitIndex / 8;
            uint firstBitOfCurrentByte = sourceBitIndex % 8;

            if (firstBitOfCurrentByte > 0)
            {
                // When the field runs past the first byte, only the low bits of that byte are
                // taken, and the rest come from the following bytes.
                if (firstBitOfCurrentByte + remainingBitsToRead > 8)
                {
                    uint bitsToRead = 8 - firstBitOfCurrentByte;
                    int bitmask = (1 << (int)bitsToRead) - 1;
                    result = (uint)(source[sourceIndex] & bitmask);
                    remainingBitsToRead -= bitsToRead;
                    ++sourceIndex;
                }
                else
                {
                    // When the field fits inside one byte, it is taken from that byte alone.
                    return BigEndianToUInt32AppendLastByte(0, source[sourceIndex], firstBitOfCurrentByte, remainingBitsToRead);
                }
            }

            // Whole bytes are shifted in from the most significant end.
            while (remainingBitsToRead >= 8)
            {
                result = (result << 8) + source[sourceIndex];
                remainingBitsToRead -= 8;
                ++sourceIndex;
            }

            if (remainingBitsToRead > 0)
            {
                // Only the top remaining bits of the last byte are used.
                result = BigEndianToUInt32AppendLastByte(result, source[sourceIndex], 0, remainingBitsToRead);
            }

            return result;
        }

        /// <summary>
        /// Returns value in host endian format generated from 8 bytes in big endian format.
        /// </summary>
        /// <param name="data">Data collection containing bytes to decode.</param>
        /// <param name="offset">Data collection index to the first byte to decode.</param>
        /// <returns>Value in host endian format.</returns>
        public static ulong BigEndianToUInt64(byte[] data, uint offset)
        {
            Parameter.RequiresNotNull(data);
            Parameter.Requires(offset <= data.Length - 8);

            ulong result = 0;
            for (int i = 0; i < sizeof(ulong); i++)
            {
                // Example: bytes 00 00 00 00 00 00 01 00 give 256.
                result = (result << 8) + data[offset + i];
            }

            return result;
        }

        /// <summary>
        /// Returns the given value in 4 bytes in big endian format.
        /// </summary>
        /// <param name="data">The value to decode.</param>
        /// <returns>The encoded value in big endian format.</returns>
        public static byte[] GetBigEndianBytes(uint data)
        {
            var b = new byte[4];
            // The lowest byte goes last; for example 0x01020304 gives 01 02 03 04.
            for (var n = 3; n >= 0; n--)
            {
                b[n] = (byte)(data & 0xFF);
                data >>= 8;
            }

            return b;
        }

        /// <summary>
        /// Returns the given value in 8 bytes in big endian format.
        /// </summary>
        /// <param name="data">The value to decode.</param>
        /// <returns>The encoded value in big endian format.</returns>
        public static byte[] GetBigEndianBytes(ulong data)
        {
            var b = new byte[8];
            for (var n = 7; n >= 0; n--)
            {
                b[n] = (byte)(data & 0xFF);
                data >>= 8;
            }

            return b;
        }

        /// <summary>
        /// Returns the bit field value as boolean.
        /// </summary>
        /// <param name="data">Byte to get bit from.</param>
        /// <param name="bitIndex">Bit index, from left.</param>
        /// <returns>The value of the bit.</returns>
        public static bool GetBitField(byte data, uint bitIndex)
        {
            Parameter.Requires(bitIndex <= 7);
            // Index 0 is the most significant bit; for example, index 0 of 0x80 is true.
            return Convert.ToBoolean((data >> (7 - (int)bitIndex)) & 1);
        }

        /// <summary>
        /// Returns a subset of bits as a byte.
        /// </summary>
        /// <param name="data">Byte to get bits from.</param>
        /// <param name="startIndex">Bit starting index, from left.</param>
        /// <param name="length">Number of bits, starting from index.</param>
        /// <returns>Selected bits.</returns>
        public static byte GetBits(byte data, uint startIndex, uint length)
        {
            Parameter.Requires(length >= 1);
            Parameter.Requires(startIndex + length <= 8);

            int startBitIndex = (int)startIndex;
            // Example: data 0b10110000, start 1, length 3 shifts right by 4 and masks to 0b011,
            // which is 3.
            int value = data >> (8 - startBitIndex - (int)length);
            int mask = (1 << (int)length) - 1;
            return (byte)(value & mask);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void BigEndianToUInt32CheckArguments(ICollection<byte> source, uint sourceBitIndex, uint bitLength)
        {
            Parameter.RequiresNotNull(source);
            // A length of 0 is allowed and then returns 0.
            Parameter.Requires(bitLength <= BitsInUInt32, "bitLength {0} is out of valid range 0-32", bitLength);

            int totalBitLength = source.Count * 8;
            Parameter.Requires(sourceBitIndex + bitLength <= totalBitLength);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint BigEndianToUInt32AppendLastByte(uint result, byte lastByte, uint firstBitIndex, uint bitCount)
        {
            // The bits are counted from the left, from firstBitIndex up to firstBitIndex +
            // bitCount.
            int value = lastByte >> (8 - (int)firstBitIndex - (int)bitCount);
            int bitmask = (1 << (int)bitCount) - 1;
            result = (result << (int)bitCount) + (uint)(value & bitmask);
            return result;
        }
    }
}
