/*
 * Describes the state a task-progress dialog binds to: a title, a description, an integer progress
 * value and a cancellation source.
 */
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using System;
using System.Threading;

namespace Telvonex.UI.Controls.Progress
{
    public interface ITaskProgressDialogViewModel: IDialogViewModelBase
    {
        string Title { get; set; }
        string Description { get; set; }
        int Progress { get; set; }
        /// <summary>
        /// Get-only, so callers can cancel through it but cannot swap the source through this
        /// interface.
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; }
    }
}
