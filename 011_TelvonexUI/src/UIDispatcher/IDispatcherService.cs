/*
 * Abstracts running work on the UI thread, exposing a SynchronizationContext marked non-null and
 * an Initialize step. Dispatch members come in blocking, Task-returning and void Begin forms, each
 * with or without a DispatcherPriority, and the Func overloads carry a result back to the caller.
 */
using JetBrains.Annotations;
using System.Windows.Threading;

namespace Telvonex.UI.UIDispatcher
{
    public interface IDispatcherService
    {
        [NotNull]
        SynchronizationContext SynchronizationContext { get; }

        void Initialize();

        bool CheckAccess();
        void DispatchOnUIThread(Action action);
        Task DispatchOnUIThreadAsync(Action action);
        void DispatchOnUIThread(Action action,DispatcherPriority priority);
        Task DispatchOnUIThreadAsync(Action action, DispatcherPriority priority);
        TResult DispatchOnUIThread<TResult>(Func<TResult> function);
        Task<TResult> DispatchOnUIThreadAsync<TResult>(Func<TResult> function);
        TResult DispatchOnUIThread<TResult>(Func<TResult> function,DispatcherPriority priority);
        Task<TResult> DispatchOnUIThreadAsync<TResult>(Func<TResult> function, DispatcherPriority priority);
        void BeginDispatchOnUIThread(Action action);
        void BeginDispatchOnUIThread(Action action, DispatcherPriority priority);
    }
}
