/*
 * Exposes a view's DependencyObject element and a way to find its owner Window.
 */
using System.Windows;

namespace Telvonex.UI.Mvvm
{
    public interface IView
    {
        DependencyObject Element { get; }
        Window FindOwner();
    }
}
