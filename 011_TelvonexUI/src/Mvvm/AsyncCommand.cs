/*
 * Wraps an asynchronous delegate as a WPF command that will not start again while its previous
 * task is still running. Execute starts ExecuteAsync and passes the resulting task to
 * CrashOnFaulted. ExecuteAsync stores the running task and asks CommandManager to requery both
 * before and after awaiting it. CanExecute combines that task state with the caller's predicate,
 * and CanExecuteChanged is routed through CommandManager.RequerySuggested.
 */
namespace Telvonex.UI.Mvvm
{
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public class AsyncCommand : IAsyncCommand, ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Func<Task> execute;
        private Task executingTask;

        public AsyncCommand(Func<Task> execute)
            : this(execute, () => true)
        {
        }

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return (this.executingTask == null || this.executingTask.IsCompleted) && this.canExecute();
        }

        public void Execute(object parameter)
        {
            this.ExecuteAsync(parameter).CrashOnFaulted();
        }

        public async Task ExecuteAsync(object parameter = null)
        {
            if (!this.CanExecute(parameter))
            {
                return;
            }

            // The task is stored before the first requery so that CanExecute already reports it as
            // running and bound controls disable; the requery after the await lets them enable
            // again once it completes.
            this.executingTask = this.execute();
            InvalidateCanExecute();

            await this.executingTask;
            InvalidateCanExecute();
        }

        protected static void InvalidateCanExecute()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
