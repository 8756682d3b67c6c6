/*
 * Defines two contracts. IAsyncTask is a cancellable background task that reports progress and
 * completion through events. IProgressFaker raises progress updates between Start and Stop.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Concurrent;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// Base interface for non-ui dedicated serial tasks management utility classes, with AsyncTask-like control and cancellation feature
    /// </summary>
    public interface IAsyncTask
    {
        event EventHandler<AsyncTaskCompletedEventArgs> TaskCompleted;
        event ProgressChangedEventHandler TaskProgressChanged;

        bool IsBusy { get; }
        bool IsCancelSupported { get; }
        bool IsCancelPending { get; }
        bool IsCancelEnforced { get; }
        TimeSpan EstimatedDuration { get; }

        void BeginTaskAsync();
        void CancelTaskAsync(bool enforceCancel);
    }

    public interface IProgressFaker
    {
        event EventHandler<ProgressEventArgs> ProgressUpdate;

        /// <summary>
        /// Settable, so the estimate can change while running. UncertainProgressFaker recomputes it
        /// each time a new progress value is forced.
        /// </summary>
        TimeSpan EstimatedDuration { get; set; }

        void Start();
        void Stop();
    }
}
