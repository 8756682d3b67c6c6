using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.HelpViewer.Themes.HelpViewer.Light
{
	/// <summary>
	/// Interaction logic for HelpControlLight.xaml
	/// </summary>
    public partial class HelpControlLight : UserControl
	{
        /// <summary>
        /// Creates a new <see cref="HelpControlLight"/> instance.
        /// </summary>
        public HelpControlLight()
        {
            InitializeComponent();
        }

        private void ShowMenu(object sender, RoutedEventArgs e)
        {
            // Anchoring to the button makes a left click open the menu below it instead of at the
            // cursor.
            zoomMenu.PlacementTarget = zoomButton;
            // A second click closes the menu because the open state is flipped, not just set.
            zoomMenu.IsOpen = !zoomMenu.IsOpen;
        }
	}
}
