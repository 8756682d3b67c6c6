/*
 * Adds to the dialog view model a window state, close, minimize, maximize/restore and help
 * commands, and help and close visibility; MaximizeRestore is also callable directly.
 */
using System.Windows;
using System.Windows.Input;
using static System.Windows.SystemParameters;

namespace Telvonex.UI.Mvvm;

public interface IExtendedDialogViewModelBase : IDialogViewModelBase
{
    public WindowState State { get; set; }
    public ICommand CloseCommand { get; }
    public ICommand MinimizeCommand { get; }
    public ICommand MaximizeRestoreCommand { get; }
    public ICommand HelpCommand { get; }
    public Visibility HelpVisibility { get; }
    public Visibility CloseVisibility { get; }
    void MaximizeRestore();
}
