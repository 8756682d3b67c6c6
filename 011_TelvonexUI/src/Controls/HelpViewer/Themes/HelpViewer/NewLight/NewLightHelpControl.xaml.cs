namespace Telvonex.UI.Controls.HelpViewer.Themes.HelpViewer.NewLight
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NewLightHelpControl.xaml
    /// </summary>
    public partial class NewLightHelpControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewLightHelpControl" /> class.
        /// </summary>
        public NewLightHelpControl()
        {
            this.InitializeComponent();
        }

        private void ShowMenu(object sender, RoutedEventArgs e)
        {
            // Opening the menu by setting IsOpen skips the right-click path that supplies a
            // target, so without this the menu is not placed against the button.
            this.zoomMenu.PlacementTarget = this.zoomButton;
            // A left click toggles the zoom menu, so a second click on the button closes it.
            this.zoomMenu.IsOpen = !this.zoomMenu.IsOpen;
        }
    }
}
