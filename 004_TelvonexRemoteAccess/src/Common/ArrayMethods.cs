/*
 * Helpers for byte messages: reading and writing two-byte unsigned values in big-endian order on
 * any host, comparing whole arrays or a two-byte header prefix, and concatenating arrays into a
 * new buffer.
 */
using System;
using System.Linq;

namespace Telvonex.RemoteAccess.Common
{
    internal static class ArrayMethods
    {
        /// <summary>
        /// Treats value[startIndex] as the high byte, so {0x01, 0x02} at index 0 gives 258 on
        /// either host byte order. Throws when startIndex + 1 is past the end of the array.
        /// </summary>
        public static ushort ToUnsignedShort(this byte[] value, int startIndex)
        {
            if (!BitConverter.IsLittleEndian)
            {
                return BitConverter.ToUInt16(value, startIndex);
            }

            var littleEndianBytes = new[] {value[startIndex], value[startIndex + 1]};
            Array.Reverse(littleEndianBytes);

            return BitConverter.ToUInt16(littleEndianBytes, 0);
        }

        /// <summary>
        /// Inverse of ToUnsignedShort: 258 becomes {0x01, 0x02}, high byte first, on either host
        /// byte order.
        /// </summary>
        public static byte[] GetBytes(ushort value)
        {
            if (!BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value);
            }

            var bigEndianBytes = BitConverter.GetBytes(value);
            Array.Reverse(bigEndianBytes);

            return bigEndianBytes;
        }

        /// <summary>
        /// Equal only when the lengths match and every byte matches at the same index; two empty
        /// arrays compare equal.
        /// </summary>
        public static bool CompareBytes(byte[] expected, byte[] actual)
        {
            if (expected.Length != actual.Length)
            {
                return false;
            }

            for (var i = 0; i < expected.Length; i++)
            {
                if (expected[i] != actual[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only two-byte headers are accepted; any other header length returns false. Response
        /// bytes after the header are ignored, so {0x00, 0x08, 0xFF} matches {0x00, 0x08}.
        /// </summary>
        public static bool ComparerHeaders(byte[] response, byte[] header)
        {
            //The response should have at least a matching MessageType and MessageLength
            if (header.Length != 2 || response.Length < header.Length)
            {
                return false;
            }

            for (var i = 0; i < header.Length; i++)
            {
                if (response[i] != header[i])
                { 
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a new array holding the header bytes followed by the message bytes, so inputs of
        /// 20 and 4 bytes give 24 bytes. Neither input is modified.
        /// </summary>
        public static byte[] CombineByteArrays(byte[] stunHeader, byte[] messageData)
        {
            var combinedBytes = new byte[stunHeader.Length + messageData.Length];

            Buffer.BlockCopy(stunHeader, 0, combinedBytes, 0, stunHeader.Length);
            Buffer.BlockCopy(messageData, 0, combinedBytes, stunHeader.Length, messageData.Length);

            return combinedBytes;
        }

        /// <summary>
        /// Concatenates the arrays in list order; an empty list yields an empty array.
        /// </summary>
        public static byte[] CombineByteArrays(System.Collections.Generic.IReadOnlyList<byte[]> arrays)
        {
            var combinedBytes = new byte[arrays.Sum(s => s.Length)];

            var offset = 0;
            foreach (var bytes in arrays)
            {
                Buffer.BlockCopy(bytes, 0, combinedBytes, offset, bytes.Length);
                offset += bytes.Length;
            }

            return combinedBytes;
        }
    }
}
