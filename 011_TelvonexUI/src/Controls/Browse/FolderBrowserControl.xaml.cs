/*
 * Code-behind for the folder browser user control, whose constructor only loads the content
 * defined in its markup.
 */
using System.Windows;
using System.Windows.Controls;


namespace Telvonex.UI.Controls.Browse
{
  #region Usings


  #endregion


  /// <summary>
  /// Interaction logic for FolderBrowserControl.xaml
  /// </summary>
  public partial class FolderBrowserControl : UserControl
  {
    public FolderBrowserControl()
    {
      InitializeComponent();
    }
  }
}
