/*
 * Code-behind for the file browser user control; it only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;


namespace Telvonex.UI.Controls.Browse
{
  #region Usings


  #endregion


  public partial class FileBrowserControl : UserControl
  {
    public FileBrowserControl()
    {
      InitializeComponent();
    }
  }
}
