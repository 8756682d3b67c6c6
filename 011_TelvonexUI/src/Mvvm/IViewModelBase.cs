/*
 * Base view model contract: change notification, an attached view, validation, and sync and async
 * loaded and unloaded hooks.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Telvonex.UI.Mvvm;

public interface IViewModelBase : INotifyPropertyChanged
{
    public IView View { get; set; }
    public bool Validate();
    public Task OnLoadedAsync();
    public Task OnUnloadedAsync();
    public void OnLoaded();
    public void OnUnloaded();
}
