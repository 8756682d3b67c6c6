namespace Telvonex.MediaStreaming;

/// <summary>
/// A block of a known size that is filled from successive buffers; Append takes what still fits
/// from data[startOffset..stopOffset) and tells how many bytes it took.
/// </summary>
internal class AppendableDataBlock
{
    private readonly byte[] data;
    private uint length;

    public AppendableDataBlock(uint size)
    {
        data = new byte[size];
    }

    public bool IsComplete => length == data.Length;

    public uint Append(byte[] source, uint startOffset, uint stopOffset)
    {
        var count = Math.Min(stopOffset - startOffset, (uint)data.Length - length);
        Array.Copy(source, startOffset, data, length, count);
        length += count;
        return count;
    }

    public byte[] GetData()
    {
        if (!IsComplete)
        {
            throw new InvalidOperationException("The data block is not complete yet.");
        }

        return data;
    }

    public void Reset()
    {
        length = 0;
    }
}
