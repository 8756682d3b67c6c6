using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UncResolver;


#pragma warning disable CA1822 // Mark members as static


namespace Telvonex.UI.Controls.Browse
{
  /// <summary>
  /// Provides a <see cref="IFolderBrowserControlViewModel">view model.</see> for the <see cref="FolderBrowserControl"/>.
  /// </summary>
  public class FolderBrowserControlViewModel : ViewModelBase, IFolderBrowserControlViewModel
  {
    #region Public Properties


    /// <summary>
    /// Gets wether to resolve path names to UNC
    /// </summary>
    public bool ResolvePathToUnc { get => Get<bool>(); private set => Set(value); }


    /// <summary>
    /// Gets the selected path.
    /// </summary>
    /// <value>
    /// The selected path.
    /// </value>
    public string Path
    {
      get => Get<string>();
      set
      {
        if (ResolvePathToUnc)
        {
          // When resolution is on and fails, the path is stored as given, so Path can still hold a
          // local or mapped path.
          var path = UniversalNamingConventionResolverService.TryResolveUnc(value, out string pathUnc) ? pathUnc : value;
          Set(path);
          return;
        }

        Set(value);
      }
    }


    /// <summary>
    /// Gets the command that open a folder browser.
    /// </summary>
    /// <value>
    /// A <see cref="ICommand" /> that opens a folder browser.
    /// </value>
    public ICommand BrowseCommand { get; private set; }


    /// <summary>
    /// Gets description for the folder browser.
    /// </summary>
    /// <value>
    /// The description for the folder browser.
    /// </value>
    public string BrowserDescription { get => Get<string>(); set => Set(value); }


    private readonly IViewService viewService;


    /// <summary>
    /// Chains with resolution off and sets the flag afterwards, so the stored value ends up equal
    /// to the argument.
    /// </summary>
    public FolderBrowserControlViewModel(bool resolvePathToUnc = false) : this(new ViewService(), resolvePathToUnc: false)
    {
      ResolvePathToUnc = resolvePathToUnc;
    }


    public FolderBrowserControlViewModel(IViewService viewService, bool resolvePathToUnc = false)
    {
      BrowseCommand = new RelayCommand(ExecuteBrowse);

      this.viewService = viewService;
      // The flag is set after construction, so only paths assigned later are resolved.
      ResolvePathToUnc = resolvePathToUnc;
    }
    #endregion


    private void ExecuteBrowse()
    {
      var settings = new FolderBrowserDialogSettings
      {
        SelectedPath = Path,
        BrowserDescription = BrowserDescription,
      };

      var result = viewService.ShowFolderBrowserDialog(this, settings);
      // Assigning through the Path setter applies UNC resolution to the selected folder as well.
      if (result == true)
        Path = settings.SelectedPath;
    }
  }
}
