/*
 * Converts between bytes and space-separated two-digit hexadecimal text, e.g. {0x0A, 0xFF} and "0A
 * FF".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming;

internal static class HexStringUtilities
{
    public static IReadOnlyList<byte> ToBytes(string hexString)
    {
        // Tokens must be split by single spaces; a double or trailing space yields an empty token,
        // which byte.Parse rejects.
        return hexString.Split(' ').Select(HexToByte).ToArray();
    }

    public static string ToString(IReadOnlyList<byte> bytes)
    {
        return ToString(ReadOnlyListByteConverter.ToDataSpan(bytes));
    }

    public static string ToString(DataSpan bytes)
    {
        // "X2" writes uppercase with zero padding, so 10 becomes "0A".
        return string.Join(" ", bytes.Select(b => b.ToString("X2", System.Globalization.CultureInfo.InvariantCulture)));
    }

    private static byte HexToByte(string hexText)
    {
        return byte.Parse(hexText, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    }
}
