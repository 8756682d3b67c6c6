using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;


namespace Telvonex.UI.Controls.Browse
{
  /// <summary>
  /// Defines a view model for the <see cref="FolderBrowserControl"/>.
  /// </summary>
  public interface IFolderBrowserControlViewModel : IViewModelBase, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets the selected path.
    /// </summary>
    /// <value>
    /// The selected path.
    /// </value>
    string Path { get; set; }


    /// <summary>
    /// Gets the command that open a folder browser.
    /// </summary>
    ICommand BrowseCommand { get; }

    /// <summary>
    /// Gets description for the folder browser.
    /// </summary>
    string BrowserDescription { get; set; }
  }
}
