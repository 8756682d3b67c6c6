namespace Telvonex.MediaStreaming;

/// <summary>
/// Turns a read-only list of bytes into the part's spans, without a copy when it is a byte array.
/// </summary>
public static class ReadOnlyListByteConverter
{
    public static ByteArraySpan ToByteArraySpan(this IReadOnlyList<byte> data)
    {
        var array = data as byte[] ?? data.ToArray();
        return new ByteArraySpan(array);
    }

    public static DataSpan ToDataSpan(this IReadOnlyList<byte> data) => new DataSpan(ToByteArraySpan(data));
}
