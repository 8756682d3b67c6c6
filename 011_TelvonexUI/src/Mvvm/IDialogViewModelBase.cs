/*
 * Extends the base view model with dialog-result and OK commands plus the dialog's top and left
 * position.
 */
using Telvonex.UI.UIDispatcher;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Telvonex.UI.Mvvm;

public interface IDialogViewModelBase : IViewModelBase
{
    public ICommand DialogResultCommand { get; set; }
    public ICommand OkCommand { get; set; }
    public double Top { get; set; }
    public double Left { get; set; }
}
