/*
 * Declares ways to show progress for one task or an array of tasks while they run. The owner is
 * either a host view-model or a WPF window. Each call takes display options and an IProgressFaker
 * that supplies estimated progress.
 */
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// Implementation should perform assisted (e.g. environment is <para />
    ///  set for either) progress-narration async task
    /// </summary>
    public interface ITaskProgressService
    {
        /// <summary>
        /// The cancellation source is optional and defaults to null.
        /// </summary>
        void ShowProgress(IViewModelBase hostViewModel, Task task, TaskProgressOptions progressOptions, IProgressFaker progressFaker, CancellationTokenSource cts = null);
        void ShowProgress(IViewModelBase hostViewModel, Task[] tasks, TaskProgressOptions progressOptions, IProgressFaker progressFaker, CancellationTokenSource cts = null);

        /// <summary>
        /// These window overloads take the same arguments as the view-model ones, for callers that
        /// have a Window rather than a view-model.
        /// </summary>
        void ShowProgress(Window windowOwner, Task task, TaskProgressOptions progressOptions, IProgressFaker progressFaker, CancellationTokenSource cts = null);
        void ShowProgress(Window windowOwner, Task[] tasks, TaskProgressOptions progressOptions, IProgressFaker progressFaker, CancellationTokenSource cts = null);
    }
}
