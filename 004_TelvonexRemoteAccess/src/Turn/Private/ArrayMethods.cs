/*
 * Byte helpers that turn 16-bit values to and from big-endian (most-significant byte first) order
 * whatever the host's endianness, compare byte arrays, and join arrays into one buffer.
 */
using System;
using System.Linq;

namespace Telvonex.RemoteAccess.Turn.Private
{
    internal static class ArrayMethods
    {
        public static ushort ToUnsignedShort(byte[] value, int startIndex)
        {
            if (!BitConverter.IsLittleEndian)
                return BitConverter.ToUInt16(value, startIndex);
            // On little-endian hosts the two bytes are copied and reversed so BitConverter reads
            // them high byte first; bytes 0x01,0x02 give 258.
            var bytes = new byte[] { value[startIndex], value[startIndex + 1] };
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

        public static byte[] GetBytes(ushort value)
        {
            if (!BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value);
            // GetBytes(258) gives 0x02,0x01 here; reversing yields 0x01,0x02, matching what
            // ToUnsignedShort reads back.
            var bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return bytes;
        }

        public static bool CompareBytes(byte[] expected, byte[] actual)
        {
            if (expected.Length != actual.Length)
                return false;
            for (var i = 0; i < expected.Length; i++)
                if (expected[i] != actual[i])
                    return false;
            return true;
        }

        public static bool ComparerHeaders(byte[] response, byte[] header)
        {
            // Only a two-byte header is accepted, and only the response's first two bytes are
            // compared, so longer responses can match.
            if (header.Length != 2 || response.Length < header.Length)
                return false;
            for (var i = 0; i < header.Length; i++)
                if (response[i] != header[i])
                    return false;

            return true;
        }

        public static byte[] CombineByteArrays(byte[] stunHeader, byte[] messageData)
        {
            var completeMessage = new byte[stunHeader.Length + messageData.Length];
            Buffer.BlockCopy(stunHeader, 0, completeMessage, 0, stunHeader.Length);
            Buffer.BlockCopy(messageData, 0, completeMessage, stunHeader.Length, messageData.Length);

            return completeMessage;
        }

        public static byte[] CombineByteArrays(System.Collections.Generic.IReadOnlyList<byte[]> arrays)
        {
            // The total length is summed first so one buffer is allocated; sources are then copied
            // in list order at a running offset.
            var length = arrays.Sum(s => s.Length);
            var dest = new byte[length];
            var arrayPosition = 0;
            foreach (var source in arrays)
            {
                Buffer.BlockCopy(source, 0, dest, arrayPosition, source.Length);
                arrayPosition += source.Length;
            }

            return dest;
        }
    }
}
