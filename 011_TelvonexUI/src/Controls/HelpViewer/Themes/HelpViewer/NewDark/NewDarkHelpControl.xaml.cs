namespace Telvonex.UI.Controls.HelpViewer.Themes.HelpViewer.NewDark
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NewDarkHelpControl.xaml
    /// </summary>
    public partial class NewDarkHelpControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewDarkHelpControl" /> class.
        /// </summary>
        public NewDarkHelpControl()
        {
            this.InitializeComponent();
        }

        private void ShowMenu(object sender, RoutedEventArgs e)
        {
            // Opening the menu by setting IsOpen skips the right-click path that supplies a
            // target, so the menu would not be placed against the button.
            this.zoomMenu.PlacementTarget = this.zoomButton;
            // A left click toggles the zoom menu, so a second click on the button closes it.
            this.zoomMenu.IsOpen = !this.zoomMenu.IsOpen;
        }
    }
}
