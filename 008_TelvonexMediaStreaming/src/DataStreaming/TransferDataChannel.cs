using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// In-memory byte queue: writers append under syncRoot and set dataAvailableEvent; readers wait on
/// it and reset it when the buffer cannot satisfy them.
/// </summary>
public class TransferDataChannel : IExtendedDataChannel
{
    private readonly ILog log = Log.Create();

    private readonly AsyncManualResetEvent dataAvailableEvent = new();
    private readonly object syncRoot = new();
    private List<byte> bufferedData;
    private bool isDisposed;
    /// <summary>
    /// Read outside syncRoot, so ending is visible to readers without taking the buffer lock.
    /// </summary>
    private readonly Synchronized<bool> isEnded = new(false);

    /// <summary>
    /// Wraps the current list; a later read swaps in a new list, so this view does not follow
    /// further changes.
    /// </summary>
    public IEnumerable<byte> BufferedData => this.bufferedData.AsReadOnly();


    public TransferDataChannel()
    {
        log.Debug("Constructing");
        bufferedData = new List<byte>();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    public async Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
    {
        log.Trace(nameof(Write));
        ThrowIfDisposed();
        ct.ThrowIfCancellationRequested();
        // Writes are refused once the channel has ended.
        await Task.Factory.StartNew(ThrowIfEnded, ct);

        lock (this.syncRoot)
        {
            this.bufferedData.AddRange(data);
        }

        // signal that data is available
        this.dataAvailableEvent.Set();
    }

    public async Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
    {
        log.Trace(nameof(Read));
        ThrowIfDisposed();
        ct.ThrowIfCancellationRequested();

        IEnumerable<byte>? result = null;
        while (result is null)
        {
            ct.ThrowIfCancellationRequested();

            // wait for more data
            await dataAvailableEvent.WaitAsync(ct);

            // Read before the buffer, so all bytes written before EndChannel are seen.
            var isEndReceived = isEnded.Value;

            // Waits until at least numberBytes are buffered; a smaller amount is never returned.
            result = TryReadBufferedData(numberBytes);

            // After EndChannel the buffered bytes are still read; this throws once they fall short.
            if (result is null && isEndReceived)
            {
                ThrowIfEnded();
            }
        }

        return result;
    }

    public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        log.Trace(nameof(Read));
        ThrowIfDisposed();
        Telvonex.Core.Contracts.Parameter.Requires(count > 0);

        ct.ThrowIfCancellationRequested();

        int? result = null;
        while (result is null)
        {
            ct.ThrowIfCancellationRequested();
        
            // wait for more data
            await dataAvailableEvent.WaitAsync(ct);

            // Read before the buffer, so all bytes written before EndChannel are seen.
            var isEndReceived = isEnded.Value;

            // Returns as soon as any byte is available, up to count, like Stream.Read.
            result = TryReadBufferedData(buffer, offset, count);

            if (result is null && isEndReceived)
            {
                // END was received and the buffer is drained, so return 0; this overload reports
                // an ended channel as 0 bytes instead of throwing.
                return 0;
            }
        }

        return result.Value;
    }

    public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        log.Trace(nameof(Read));
        ThrowIfDisposed();
        Telvonex.Core.Contracts.Parameter.Requires(count > 0);

        ct.ThrowIfCancellationRequested();

        // Blocks the calling thread until data arrives or the channel ends.
        var result = ReadAsync(buffer, offset, count, ct).GetAwaiter().GetResult();

        return result;
    }

    public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        log.Trace(nameof(Write));
        ThrowIfDisposed();
        ct.ThrowIfCancellationRequested();
        ThrowIfEnded();

        // Copies the slice first so the caller may reuse buffer after Write returns.
        var dataToBuffer = new byte[count];
        Array.Copy(buffer, offset, dataToBuffer, 0, count);

        lock (syncRoot)
        {
            bufferedData.AddRange(dataToBuffer);
        }

        dataAvailableEvent.Set();
    }

    /// <summary>
    /// Mark the service data stream channel as ended.
    /// </summary>
    public void EndChannel()
    {
        log.Debug("End channel");

        // Set before the event so woken readers observe the ended state.
        this.isEnded.Value = true;

        // make sure no one is waiting for a resource who will never be available
        this.dataAvailableEvent.Set();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (isDisposed)
            return;

        log.Debug("Disposing");
        isDisposed = true;
    }

    private IEnumerable<byte>? TryReadBufferedData(int numberBytes)
    {
        lock (syncRoot)
        {
            // check if we have enough data
            if (bufferedData.Count < numberBytes)
            {
                // mark flag as requiring new data, and
                // return null to indicate the need to wait more
                dataAvailableEvent.Reset();
                if (isEnded.Value)
                    dataAvailableEvent.Set();
                // Reset happens under the lock, so a writer's Set after the next append cannot be
                // lost.
                return null;
            }

            var resultData = bufferedData.Take(numberBytes);
            // Skip/ToList rebuilds the list; Take is lazy over the old list, which is no longer
            // mutated after the swap.
            bufferedData = bufferedData.Skip(numberBytes).ToList();

            return resultData;
        }
    }

    private int? TryReadBufferedData(byte[] buffer, int offset, int count)
    {
        lock (syncRoot)
        {
            // Empty buffer makes the caller wait; any nonzero amount is returned right away.
            if (bufferedData.Count == 0)
            {
                // mark flag as requiring new data, and
                // return null to indicate the need to wait
                // for more
                dataAvailableEvent.Reset();
                if (isEnded.Value)
                    dataAvailableEvent.Set();
                return null;
            }

            // determine the number of bytes avail
            var read = Math.Min(count, bufferedData.Count);

            // now dump out the current bytes
            Array.Copy(bufferedData.Take(read).ToArray(), 0, buffer, offset, read);

            // and remove the bytes from the list
            bufferedData = bufferedData.Skip(read).ToList();

            return read;
        }
    }

    /// <summary>
    /// Throw a media exception if the data channel has been ended.
    /// </summary>
    /// <exception cref="NetworkMediaException"></exception>
    private void ThrowIfEnded()
    {
        if (isEnded.Value)
            throw new NetworkMediaException("The data channel has been ended.");
    }

    /// <summary>
    /// Throw an exception if the class has been disposed.
    /// </summary>
    /// <exception cref="ObjectDisposedException"></exception>
    private void ThrowIfDisposed()
    {
        ObjectDisposedException.ThrowIf(isDisposed, GetType().FullName!);
    }
}
