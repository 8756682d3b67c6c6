using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A command that runs a delegate; implemented by <see cref="RelayCommand"/>.
    /// </summary>
    public interface IRelayCommand : ICommand
    {
    }
}
