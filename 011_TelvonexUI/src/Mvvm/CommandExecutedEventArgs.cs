using System;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Event data for <see cref="RelayCommand.AnyExecuted"/>: the delegate the command ran.
    /// </summary>
    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(Delegate execute)
        {
            Execute = execute;
        }

        public Delegate Execute { get; }
    }
}
