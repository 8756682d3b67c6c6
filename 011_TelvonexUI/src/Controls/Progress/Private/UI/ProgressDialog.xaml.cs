/*
 * Code-behind for an internal WPF progress window; its layout comes from the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.Progress.Private.UI
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    internal partial class ProgressDialog : Window
    {
        public ProgressDialog()
        {
            // Loads the XAML-declared content; without this call the window shows none of it.
            InitializeComponent();
        }
    }
}
