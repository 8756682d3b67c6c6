using System;
using System.ComponentModel;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// Event data for <see cref="IAsyncTask.TaskCompleted"/>: the error, if any, and whether the task was cancelled.
    /// </summary>
    public class AsyncTaskCompletedEventArgs : AsyncCompletedEventArgs
    {
        public AsyncTaskCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }
}
