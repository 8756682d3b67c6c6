using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.HelpViewer.Themes.HelpViewer
{
	/// <summary>
	/// Interaction logic for HelpControl.xaml
	/// </summary>
	public partial class HelpControl : UserControl
    {
        /// <summary>
        /// Creates a new <see cref="HelpControl"/> instance.
        /// </summary>
        public HelpControl()
        {
            InitializeComponent();
        }

        private void ShowMenu(object sender, RoutedEventArgs e)
        {          
            // The menu is anchored to the button in code, so a left click opens it below the
            // button rather than at the mouse position.
            zoomMenu.PlacementTarget = zoomButton;            
            // Toggling lets a second click on the button close a menu that is already open.
            zoomMenu.IsOpen = !zoomMenu.IsOpen;            
        }
    }
}
