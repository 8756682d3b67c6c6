/*
 * Internal message-box contract that takes an explicit owner; caption comes before message here,
 * the reverse of IViewService.ShowMessageBox.
 */
using System.Windows;

namespace Telvonex.UI.Mvvm.Messages
{
    internal interface IMessageDialogService
    {
        // to be used only when owner is known
        MessageBoxResult ShowMessageBox(
            Window owner,
            string caption,
            string message,
            MessageBoxButton button,
            MessageBoxImage icon,
            bool isConfirmDefault,
            string? actionText = default,
            string? cancelText = default);
    }
}
