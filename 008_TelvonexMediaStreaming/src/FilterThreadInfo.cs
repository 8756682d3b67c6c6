/*
 * Holds one filter thread's identity and the input and output filter chains it reads from and
 * writes to, and combines their hashes into one chain hash.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming;

public class FilterThreadInfo
{
    public FilterThreadInfo(int filterThreadId, FilterInfo input, FilterInfo output)
    {
        FilterThreadId = filterThreadId;
        Input = input;
        Output = output;
    }

    public int FilterThreadId { get; }
    public FilterInfo Input { get; }
    public FilterInfo Output { get; }

    public int GetFilterChainHash()
    {
        // XOR makes the result independent of order: swapping Input and Output gives the same
        // value, and two equal hashes cancel to 0.
        return Input.GetFilterHash() ^ Output.GetFilterHash();
    }
}
