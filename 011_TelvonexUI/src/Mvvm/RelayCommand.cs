using System;
using System.Diagnostics;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A basic command that runs an <see cref="Action"/> and raises before/after events
    /// regarding its execution.  Below is an example using it in the logic of a button:
    /// <code>
    /// <code>
    /// // Somewhere in the viewmodel
    /// public IRelayCommand DoSomethingCommand { get; private set; }
    /// 
    /// // Constructor for the viewmodel
    /// DoSomethingCommand = new RelayCommand(DoSomething);
    /// 
    /// // Implementation somewhere in the viewmodel
    /// private void DoSomething()
    /// {
    ///     // Some logic
    /// }
    /// </code>
    /// And somewhere in the XAML (must add a reference to the Telvonex.UI\Mvvm namespace):
    /// <code>
    /// <Button Command="{Binding DoSomethingCommand}"/>
    /// </code>
    /// <b>Make sure to include an import for the Telvonex.UI.Mvvm namespace at the top of the view!
    /// (<code>xmlns:mvvm="clr-namespace:Telvonex.UI.Mvvm;assembly=Telvonex.UI"</code>)</b>
    /// </code>
    /// </summary>
    public class RelayCommand : IRelayCommand
    {
        /// <summary>
        /// Both delegates take the command parameter; the parameterless constructors wrap their
        /// delegates and ignore it.
        /// </summary>
        private readonly Action<object> execute;
        /// <summary>
        /// Null means the command can always execute.
        /// </summary>
        private readonly Predicate<object> canExecute;

        /// <summary>
        /// Occurs when any relay command in the current domain executes.
        /// </summary>
        public static event EventHandler<CommandExecutedEventArgs> AnyExecuted =
            (sender, e) => { /* null object to prevent the need for null checks */ };

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand" /> class.
        /// </summary>
        /// <param name="execute">The execute action.</param>
        public RelayCommand(Action execute) : this(_ => execute())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand" /> class.
        /// </summary>
        /// <param name="execute">The execute action.</param>
        /// <param name="canExecute">The can execute function.</param>
        public RelayCommand(Action execute, Func<bool> canExecute) : this(_ => execute(), _ => canExecute())
        {    
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand" /> class.
        /// </summary>
        /// <param name="execute">The execute action.</param>
        /// <param name="canExecute">The can execute action.</param>
        /// <exception cref="System.ArgumentNullException">execute</exception>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            // Only execute is required; a null canExecute leaves the command always enabled.
            Parameter.RequiresNotNull(execute);

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscribers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own input and focus events; with these accessors this class has no
            // way to raise the event itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">The expected parameter.  Where no parameter is used, this value can be anything, suggestively NULL.</param>
        /// <returns>
        /// True if this command can be executed; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter = null)
        {
            return canExecute == null || canExecute.Invoke(parameter);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">The expected parameter.  Where no parameter is used, this value can be anything, suggestively NULL.</param>
        public void Execute(object parameter = null)
        {
            // The log entry, the AnyExecuted notification and the action run inside one logging
            // context in that order, so listeners hear of each execution even when the action then
            // throws.
            Log.Context(() =>
            {
                Log.Info($"RelayCommand executed");

                // The delegate is passed so listeners can tell commands apart; the empty initial
                // handler keeps this call from hitting null.
                AnyExecuted(this, new CommandExecutedEventArgs(execute));
                execute(parameter);
            });
        }
    }
}
