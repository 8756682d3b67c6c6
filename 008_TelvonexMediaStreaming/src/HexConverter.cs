namespace Telvonex.MediaStreaming;

/// <summary>
/// Converts bytes to and from hexadecimal text (two digits a byte, e.g. "0a1B" and 0x0A 0x1B).
/// </summary>
internal static class HexConverter
{
    public static string ToHexString(IEnumerable<byte> data) => Convert.ToHexString(data as byte[] ?? data.ToArray()).ToLowerInvariant();

    public static byte[] ToBinary(string hexText)
    {
        if (hexText.Length % 2 != 0)
        {
            throw new FormatException($"Hexadecimal text of odd length: {hexText.Length}.");
        }

        return Convert.FromHexString(hexText);
    }
}
