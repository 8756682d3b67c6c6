using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Watches a task for a view: <see cref="TaskCompletion"/> completes when the task has ended (never faults),
    /// then the state properties are raised as changed and the optional callback runs.
    /// </summary>
    /// <typeparam name="TResult">The type of the task's result.</typeparam>
    public sealed class NotifyTaskCompletion<TResult> : INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task<TResult> task, Action<Task<TResult>> completed)
        {
            Task = task;
            TaskCompletion = WatchTaskAsync(task, completed);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task<TResult> Task { get; }

        public Task TaskCompletion { get; }

        public TResult Result => Task.Status == TaskStatus.RanToCompletion ? Task.Result : default;

        public bool IsCompleted => Task.IsCompleted;

        public bool IsFaulted => Task.IsFaulted;

        public Exception Exception => Task.Exception?.GetBaseException();

        private async Task WatchTaskAsync(Task task, Action<Task<TResult>> completed)
        {
            try
            {
                await task;
            }
            catch
            {
                // the state is read from the task itself
            }

            foreach (var name in new[] { nameof(IsCompleted), nameof(IsFaulted), nameof(Exception), nameof(Result) })
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }

            completed?.Invoke(Task);
        }
    }
}
