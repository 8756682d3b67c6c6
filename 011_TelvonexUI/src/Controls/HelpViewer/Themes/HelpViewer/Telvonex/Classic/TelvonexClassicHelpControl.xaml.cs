/*
 * WPF user control whose code-behind loads its XAML layout and toggles a zoom menu placed against
 * the zoom button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.HelpViewer.Themes.HelpViewer.Telvonex.Classic
{
	public partial class TelvonexClassicHelpControl : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Initializes a new instance of the TelvonexClassicHelpControl control.
		/// </summary>
		public TelvonexClassicHelpControl()
		{
			this.InitializeComponent();
		}

		private void ShowMenu(object sender, RoutedEventArgs e)
		{
			this.zoomMenu.PlacementTarget = this.zoomButton;
			// Inverting IsOpen makes repeated calls alternate between opening and closing the
			// menu.
			this.zoomMenu.IsOpen = !this.zoomMenu.IsOpen;
		}
	}
}
