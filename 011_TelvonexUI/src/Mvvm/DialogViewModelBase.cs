using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Base class for dialog view models: the view service sets <see cref="DialogResultCommand"/> to close the
    /// dialog with the command parameter as its result.
    /// </summary>
    public abstract class DialogViewModelBase : WindowViewModelBase, IDialogViewModelBase
    {
        public ICommand DialogResultCommand
        {
            get => Get<ICommand>();
            set => Set(value);
        }

        public ICommand OkCommand
        {
            get => Get<ICommand>();
            set => Set(value);
        }
    }
}
