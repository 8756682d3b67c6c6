/*
 * Runs filter threads through FilterChainRunner and keeps a list of the ones currently running. A
 * thread is added before its chain starts and removed in finally, so it leaves the list even on
 * cancellation or an exception. Every access to the list holds a lock on the list itself, so it
 * can be read while other runs start and finish.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.MediaStreaming;

[SingleInstance]
public class FilterThreadRunnerService : IFilterThreadRunnerService
{
    private readonly List<IFilterThread> activeFilterThreads = new();

    public virtual async Task ExecuteAsync(IFilterThread filterThread, CancellationToken ct)
    {
        try
        {
            RegisterFilterThread(filterThread);
            var filterChainRunner = new FilterChainRunner(filterThread);
            await filterChainRunner.ExecuteAsync(ct);
        }
        finally
        {
            UnregisterFilterThread(filterThread);
        }
    }

    public virtual async Task ExecuteAsync(IFilterThread filterThread, Action startedAction, CancellationToken ct)
    {
        try
        {
            RegisterFilterThread(filterThread);
            var filterChainRunner = new FilterChainRunner(filterThread);
            // The overload with startedAction hands it to the runner; when it is invoked is up to
            // FilterChainRunner.
            await filterChainRunner.ExecuteAsync(startedAction, ct);
        }
        finally
        {
            UnregisterFilterThread(filterThread);
        }
    }

    public IReadOnlyList<IFilterThread> GetAllActiveFilterThreads()
    {
        lock (activeFilterThreads)
        {
            // Returns a copy, so callers can enumerate it without the lock while runs come and go.
            return activeFilterThreads.ToArray();
        }
    }

    private void RegisterFilterThread(IFilterThread filterThread)
    {
        lock (activeFilterThreads)
        {
            activeFilterThreads.Add(filterThread);
        }
    }


    private void UnregisterFilterThread(IFilterThread filterThread)
    {
        lock (activeFilterThreads)
        {
            // Remove takes out only the first match, so a thread run twice at once is listed twice
            // until both runs end.
            activeFilterThreads.Remove(filterThread);
        }
    }
}
