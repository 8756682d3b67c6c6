namespace Telvonex.MediaStreaming;

/// <summary>
/// Base of the filter threads: holds the source, input and output filters and moves items from
/// input to output in <see cref="TransferDataItem"/>.
/// </summary>
public abstract class FilterThread : IFilterThread
{
    private static int lastFilterThreadId;

    protected FilterThread()
        : this(ThreadPriority.Normal)
    {
    }

    protected FilterThread(ThreadPriority threadPriority)
    {
        ThreadPriority = threadPriority;
        FilterThreadId = Interlocked.Increment(ref lastFilterThreadId);
        ThreadName = $"{FilterThreadId}_{GetType().Name}";
    }

    public int FilterThreadId { get; }

    public string ThreadName { get; }

    public ThreadPriority ThreadPriority { get; }

    /// <summary>
    /// The filter asked to end the stream; when not set, the input is asked if it is one.
    /// </summary>
    public ISourceFilter Source { get; set; }

    public IBaseFilter Input { get; set; }

    public IWriteFilter Output { get; set; }

    public FilterThreadInfo GetFilterThreadInfo()
    {
        return new FilterThreadInfo(FilterThreadId, Input?.GetFilterInfo(), Output?.GetFilterInfo());
    }

    void IFilterThread.StartFilters()
    {
        if (Input == null || Output == null)
        {
            throw new InvalidOperationException("Input and output filters must be set before the filter thread runs.");
        }

        Output.Start();
        Input.Start();
    }

    bool IFilterThread.TransferNext() => TransferDataItem();

    void IFilterThread.EndStreaming()
    {
        (Source ?? Input as ISourceFilter)?.EndStreaming();
    }

    void IFilterThread.StopFilters()
    {
        Output?.Stop();
    }

    /// <summary>
    /// Reads one item from the input and writes it to the output; false when the input has ended.
    /// </summary>
    protected abstract bool TransferDataItem();
}
