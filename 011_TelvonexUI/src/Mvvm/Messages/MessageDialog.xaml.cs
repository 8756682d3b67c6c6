namespace Telvonex.UI.Mvvm.Messages
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Window
    {
        #region Constructors & Destructors

        /// <summary>
        /// Initializes an instance the <see cref="MessageDialog"/> class.
        /// </summary>
        public MessageDialog()
        {
            // Builds the window from its XAML; the markup holds the layout.
            InitializeComponent();
        }

        #endregion
    }
}
