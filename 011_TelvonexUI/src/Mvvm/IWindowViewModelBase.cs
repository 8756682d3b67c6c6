/*
 * Base for window view models: a settable close command and top and left position.
 */
using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm;

public interface IWindowViewModelBase : IViewModelBase
{
    public ICommand CloseCommand { get; set; }
    public double Top { get; set; }
    public double Left { get; set; }
}
