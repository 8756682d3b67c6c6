/*
 * Ties an entry on StackedLogContext to this object's lifetime: construction pushes the name, and
 * the first Dispose pops once. Pop takes no name, so which entry is removed is decided by
 * StackedLogContext, not by this instance.
 */
using Telvonex.Core.Logging.Loggers;

namespace Telvonex.Core.Logging.Private;

/*
 * INTERNAL
 */

internal class LogContext : IDisposable
{
    private bool isDisposed;

    public LogContext(string? name = null)
    {
        StackedLogContext.Push(name);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // This flag makes repeated Dispose calls pop only once.
        if (!isDisposed)
        {
            if (disposing)
            {
                DisposeManagedResources();
            }
            
            isDisposed = true;
        }
    }

    private static void DisposeManagedResources()
    {
        StackedLogContext.Pop();
    }
}
