/*
 * Copies bytes from an input filter to an output filter through one 64 KiB buffer held by the
 * instance, with one Read and one Write for each TransferDataItem call. Input and Output can each
 * be set once, and each is also assigned to the FilterThread base. Both must be set before any
 * transfer runs.
 */
namespace Telvonex.MediaStreaming;

/// <summary>
/// Filter thread that reads bytes from its input and writes them to its output; a read of no
/// bytes ends the transfer.
/// </summary>
public class ByteFilterThread : FilterThread
{
    private const int BufferSize = 64 * 1024;
    private readonly byte[] buffer = new byte[BufferSize];
    private IByteReadFilter input;
    private IByteWriteFilter output;

    public ByteFilterThread()
    {
    }

    public ByteFilterThread(ThreadPriority threadPriority)
        : base(threadPriority)
    {
    }

    public new IByteReadFilter Input
    {
        get => input;
        set
        {
            // Setting the filter a second time throws even if it is the same instance, but
            // assigning null leaves it unset and does not throw.
            if (input != null)
            {
                throw new InvalidOperationException("Input filter already set.");
            }

            input = value;
            base.Input = value;
        }
    }

    public new IByteWriteFilter Output
    {
        get => output;
        set
        {
            if (output != null)
            {
                throw new InvalidOperationException("Output filter already set.");
            }

            output = value;
            base.Output = value;
        }
    }

    protected override bool TransferDataItem()
    {
        var read = input.Read(buffer, 0, buffer.Length);
        if (read <= 0)
        {
            return false;
        }

        // Only the bytes actually read are written, so a short read of 100 out of 65536 bytes
        // passes exactly 100 bytes on.
        output.Write(buffer, read);
        return true;
    }
}
