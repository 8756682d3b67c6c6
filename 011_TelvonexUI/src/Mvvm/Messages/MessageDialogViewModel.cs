/*
 * Holds the texts, button visibility and default button of a message dialog, built from a
 * MessageBoxButton set and optional replacement texts. AnswerCommand records the pressed answer
 * and then calls the DialogResultCommand that the showing service assigns after construction.
 */
using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm.Messages
{
    /// <summary>
    /// What a <see cref="MessageDialog"/> shows and what was answered: a press of one of its buttons sets
    /// <see cref="Result"/> and closes the dialog; closing it otherwise answers <see cref="MessageResult.Cancel"/>.
    /// </summary>
    internal class MessageDialogViewModel : DialogViewModelBase
    {
        public MessageDialogViewModel(string caption, string message, MessageBoxButton button, bool isConfirmDefault, string actionText, string cancelText)
        {
            Caption = caption;
            Message = message;
            IsConfirmDefault = isConfirmDefault;
            var isYesNo = button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel;
            var hasCancel = button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel;
            // The action text replaces the confirm text in every button set. The cancel text goes
            // to the deny button for YesNo, which has no cancel button, and to the cancel button
            // otherwise. Example: YesNo with cancelText "Keep" gives deny "Keep" and a collapsed
            // "Cancel".
            ConfirmText = actionText ?? (isYesNo ? "Yes" : "OK");
            DenyText = button == MessageBoxButton.YesNo ? cancelText ?? "No" : "No";
            CancelText = hasCancel ? cancelText ?? "Cancel" : "Cancel";
            DenyVisibility = isYesNo ? Visibility.Visible : Visibility.Collapsed;
            CancelVisibility = hasCancel ? Visibility.Visible : Visibility.Collapsed;
            // The command parameter must be a MessageResult; it is stored before the dialog is
            // closed, so the service reads it after ShowDialog returns.
            AnswerCommand = new RelayCommand(answer =>
            {
                Result = (MessageResult)answer;
                // Null-conditional because the service sets DialogResultCommand only after this
                // constructor has run.
                DialogResultCommand?.Execute(true);
            });
        }

        public string Caption { get; }

        public string Message { get; }

        public string ConfirmText { get; }

        public string DenyText { get; }

        public string CancelText { get; }

        public Visibility DenyVisibility { get; }

        public Visibility CancelVisibility { get; }

        public bool IsConfirmDefault { get; }

        public bool IsCancelDefault => !IsConfirmDefault;

        public ICommand AnswerCommand { get; }

        public MessageResult Result { get; private set; } = MessageResult.Cancel;
    }
}
