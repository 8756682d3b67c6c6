namespace Telvonex.UI.Themes
{
    /// <summary>
    /// This class holds all of the keys for any brushes used within the application
    /// </summary>
    public static class Brushes
    {
        /// <summary>
        /// The brush for the dialog's button panel
        /// </summary>
        public static string DialogButtonPanelBrush => "DialogButtonPanelBrush";

        /// <summary>
        /// The border brush for the dialog's button border
        /// </summary>
        public static string DialogButtonPanelBorderBrush => "DialogButtonPanelBorderBrush";

        /// <summary>
        /// The brush for the dialog's image
        /// </summary>
        public static string DialogImageBrush => "DialogImageBrush";

        /// <summary>
        /// The background brush for the dialog
        /// </summary>
        public static string DialogBackgroundBrush => "DialogBackgroundBrush";

        /// <summary>
        /// The foreground brush for the dialog
        /// </summary>
        public static string DialogForegroundBrush => "DialogForegroundBrush";
    }
}
