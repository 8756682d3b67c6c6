/*
 * Extends AsyncCommand for delegates that return a result and exposes the running operation as a
 * NotifyTaskCompletion in Execution. Because the class lists ICommand again, its new CanExecute
 * and Execute become the ICommand implementation. Code holding an AsyncCommand reference still
 * reaches the base methods, which track a separate task.
 */
namespace Telvonex.UI.Mvvm
{
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public class AsyncCommand<TResult> : AsyncCommand, IAsyncCommand, ICommand
    {
        private readonly Func<Task<TResult>> execute;

        public AsyncCommand(Func<Task<TResult>> execute)
            : base(execute)
        {
            this.execute = execute;
        }

        public AsyncCommand(Func<Task<TResult>> execute, Func<bool> canExecute)
            : base(execute, canExecute)
        {
            this.execute = execute;
        }

        public NotifyTaskCompletion<TResult> Execution { get; private set; }

        /// <summary>
        /// The base check still runs the caller's predicate; the base task stays null unless the
        /// base ExecuteAsync was called.
        /// </summary>
        public new bool CanExecute(object parameter)
        {
            return (this.Execution == null || this.Execution.IsCompleted) && base.CanExecute(parameter);
        }

        public new void Execute(object parameter)
        {
            this.ExecuteAsync(parameter).CrashOnFaulted();
        }

        public new async Task ExecuteAsync(object parameter = null)
        {
            if (!this.CanExecute(parameter))
            {
                return;
            }

            // Execution is replaced before the requery so that CanExecute sees the new, incomplete
            // operation.
            this.Execution = new NotifyTaskCompletion<TResult>(this.execute(), null);
            InvalidateCanExecute();

            await this.Execution.TaskCompletion;
            InvalidateCanExecute();
        }
    }
}
