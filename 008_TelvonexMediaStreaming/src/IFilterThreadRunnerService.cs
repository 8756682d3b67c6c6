
/*
 * Runs a filter thread as a cancellable task, with an optional callback on start, and lists the
 * filter threads currently active.
 */
namespace Telvonex.MediaStreaming;

public interface IFilterThreadRunnerService
{
    Task ExecuteAsync(IFilterThread filterThread, CancellationToken ct);
    Task ExecuteAsync(IFilterThread filterThread, Action startedAction, CancellationToken ct);
    IReadOnlyList<IFilterThread> GetAllActiveFilterThreads();
}
