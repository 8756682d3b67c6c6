/*
 * Adds to the window view model a window state, minimize, maximize/restore and help commands, and
 * help and close visibility; the close command comes from IWindowViewModelBase.
 */
using System.Windows;
using System.Windows.Input;
using static System.Windows.SystemParameters;

namespace Telvonex.UI.Mvvm;

public interface IExtendedWindowViewModelBase : IWindowViewModelBase
{
    public WindowState State { get; set; }
    public ICommand MinimizeCommand { get; }
    public ICommand MaximizeRestoreCommand { get; }
    public ICommand HelpCommand { get; }
    public Visibility HelpVisibility { get; }
    public Visibility CloseVisibility { get; }
    void MaximizeRestore();
}
