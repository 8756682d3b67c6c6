using System.IO;
using System.Windows.Input;
using Telvonex.UI.Mvvm;


#pragma warning disable CA1822 // Mark members as static


namespace Telvonex.UI.Controls.Browse
{
  /// <summary>
  /// Provides a <see cref="IFileBrowserControlViewModel">view model.</see> for the <see cref="FileBrowserControl"/>.
  /// </summary>
  public class FileBrowserControlViewModel : ViewModelBase, IFileBrowserControlViewModel
  {
    /// <summary>
    /// Gets or sets the Filter.
    /// </summary>
    /// <value>
    /// The Filter.
    /// </value>
    public string Filter
    {
      get => Get<string>();
      set => Set(value);
    }


    /// <summary>
    /// Gets or sets the selected path.
    /// </summary>
    /// <value>
    /// The selected path.
    /// </value>
    public string FilePath
    {
      get => Get<string>();
      set
      {
        Set(value);
        // FileName is derived from FilePath, so every property is raised again so that bindings to
        // FileName update.
        NotifyAllPropertiesChanged();
      }
    }


    /// <summary>
    /// Gets the file name specified by the <see cref="FilePath"/> property.
    /// </summary>
    /// <value>
    /// The file name from a full file path.
    /// </value>
    public string FileName => !string.IsNullOrEmpty(FilePath) ? Path.GetFileName(FilePath) : string.Empty;


    /// <summary>
    /// Gets the command that open a file browser.
    /// </summary>
    /// <value>
    /// A <see cref="ICommand" /> that opens a file browser.
    /// </value>
    public ICommand BrowseCommand { get; private set; }


    private readonly IViewService viewService;


    /// <summary>
    /// Uses a new ViewService when no service is injected.
    /// </summary>
    public FileBrowserControlViewModel() : this(new ViewService()) { }


    public FileBrowserControlViewModel(IViewService viewService)
    {
      BrowseCommand = new RelayCommand(ExecuteBrowse);

      this.viewService = viewService;
    }


    private void ExecuteBrowse()
    {
      // The dialog opens at the current path and restores the working directory afterwards.
      var settings = new OpenFileDialogSettings
      {
        Filter = Filter,
        RestoreDirectory = true,
        InitialDirectory = FilePath
      };

      var result = viewService.ShowOpenFileDialog(this, settings);

      // The path changes only on confirmation; a cancel or a null result keeps the previous path.
      if (result == true)
        FilePath = settings.FileName;
    }
  }
}
