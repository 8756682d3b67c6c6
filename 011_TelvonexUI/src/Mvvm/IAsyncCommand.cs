using System.Threading.Tasks;
using System.Windows.Input;


namespace Telvonex.UI.Mvvm
{
  /// <summary>
  /// This interface provides how to read command state
  /// (whether it is in executing state or not) in different rendering framework
  /// which need is different from each other.
  /// </summary>
  public interface IAsyncCommand : ICommand
  {
    /// <summary>
    /// Executes the command asynchronously.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>Task according to ExecuteAsync.</returns>
    Task ExecuteAsync(object parameter = null);
  }
}
