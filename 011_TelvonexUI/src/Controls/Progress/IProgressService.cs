using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// Shows a progress dialog while an operation runs: the operation gets the dialog's <see cref="IProgressViewModel"/>
    /// and a token that the dialog's cancel button cancels. The owner is a host view model's window, a window, or
    /// the last opened window; a delay holds the dialog back for short operations. Implemented by the program.
    /// </summary>
    public interface IProgressService
    {
        Task ShowProgressAsync(Func<IProgressViewModel, CancellationToken, Task> operation);
        Task ShowProgressAsync(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation);
        Task ShowProgressAsync(IViewModelBase hostViewModel, Func<IProgressViewModel, CancellationToken, Task> operation);
        Task ShowProgressAsync(IViewModelBase hostViewModel, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation);
        Task ShowProgressAsync(Window owner, Func<IProgressViewModel, CancellationToken, Task> operation);
        Task ShowProgressAsync(Window owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation);

        Task<TResult> ShowProgressAsync<TResult>(Func<IProgressViewModel, CancellationToken, Task<TResult>> operation);
        Task<TResult> ShowProgressAsync<TResult>(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation);
        Task<TResult> ShowProgressAsync<TResult>(IViewModelBase hostViewModel, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation);
        Task<TResult> ShowProgressAsync<TResult>(IViewModelBase hostViewModel, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation);
        Task<TResult> ShowProgressAsync<TResult>(Window owner, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation);
        Task<TResult> ShowProgressAsync<TResult>(Window owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation);
    }
}
