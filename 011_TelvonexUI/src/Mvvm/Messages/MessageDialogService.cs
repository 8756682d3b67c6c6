using System.Windows;

namespace Telvonex.UI.Mvvm.Messages
{
    /// <summary>
    /// Shows a <see cref="MessageDialog"/> over its owner and gives the answer as a <see cref="MessageBoxResult"/>
    /// of the button configuration.
    /// </summary>
    internal class MessageDialogService : IMessageDialogService
    {
        public MessageBoxResult ShowMessageBox(Window owner, string caption, string message, MessageBoxButton button, MessageBoxImage icon,
                                               bool isConfirmDefault, string? actionText = default, string? cancelText = default)
        {
            var viewModel = new MessageDialogViewModel(caption, message, button, isConfirmDefault, actionText, cancelText);
            var dialog = new MessageDialog { Owner = owner, DataContext = viewModel };
            viewModel.DialogResultCommand = new RelayCommand(result => dialog.DialogResult = (bool?)result);
            dialog.ShowDialog();
            return Convert.To(button, viewModel.Result);
        }
    }
}
