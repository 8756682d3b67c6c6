using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;


namespace Telvonex.UI.Controls.Browse
{
  /// <summary>
  /// Defines a view model for the <see cref="FileBrowserControl"/>.
  /// </summary>
  public interface IFileBrowserControlViewModel : IViewModelBase, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets the command that open a file browser.
    /// </summary>
    /// <value>
    /// A <see cref="ICommand" /> that opens a file browser.
    /// </value>
    ICommand BrowseCommand { get; }


    /// <summary>
    /// Gets the file name specified by the <see cref="FilePath"/> property.
    /// </summary>
    /// <value>
    /// The file name from a full file path.
    /// </value>
    string FileName { get; }


    /// <summary>
    /// Gets or sets the selected path.
    /// </summary>
    /// <value>
    /// The selected path.
    /// </value>
    string FilePath { get; set; }


    /// <summary>
    /// Gets or sets the Filter.
    /// </summary>
    /// <value>
    /// The Filter.
    /// </value>
    string Filter { get; set; }
  }
}
