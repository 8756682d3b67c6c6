namespace Telvonex.MediaStreaming;

/// <summary>
/// A thread that moves data from an input filter to an output filter, item by item, until the
/// input ends; run by <see cref="FilterChainRunner"/>.
/// </summary>
public interface IFilterThread
{
    string ThreadName { get; }

    ThreadPriority ThreadPriority { get; }

    FilterThreadInfo GetFilterThreadInfo();

    /// <summary>
    /// Starts the output, then the input (so nothing is written before the output is ready).
    /// </summary>
    void StartFilters();

    /// <summary>
    /// Moves one item; false when the input has ended.
    /// </summary>
    bool TransferNext();

    /// <summary>
    /// Asks the source to end its stream, so that the next reads end.
    /// </summary>
    void EndStreaming();

    void StopFilters();
}
