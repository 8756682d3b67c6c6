/*
 * Declares the service through which view models and windows open message boxes, WPF windows and
 * dialogs, and Windows Forms file and folder pickers. Most members come in overload families that
 * differ in how the owner is given: a host view model, an explicit Window, or none at all. Generic
 * members take the window type as TWindow with a new() constraint, so the window can be
 * constructed from its type and paired with the supplied view model. Dialog members return bool?
 * in the style of Window.ShowDialog, while the delayed async variants return Task<bool> and accept
 * a TimeSpan delay and a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
namespace Telvonex.UI.Mvvm
{
    public interface IViewService
    {
        // show MessageBox
        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);
        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText);
        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText);
        MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
        MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);
        MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText);
        MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText);
        MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
        MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);
        /// <summary>
        /// actionText and cancelText default to null here, so a call with only the five leading
        /// arguments matches both this and the five-parameter Window overload; C# then picks the
        /// overload that needs no default values filled in.
        /// </summary>
        MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string? actionText = null, string? cancelText = null);
        /// <summary>
        /// Likewise a six-argument call ending in defaultResult matches this and the six-parameter
        /// Window overload, and the one without optional parameters wins.
        /// </summary>
        MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string? actionText = null, string? cancelText = null);

        // show dialog from non-MVVM window
        bool? ShowDialog<TWindow>(Window owner, IDialogViewModelBase viewModel) where TWindow : Window, new();

        // show dialog from View Model
        bool? ShowNonMvvmDialog(IViewModelBase hostViewModel, Window dialog);
        /// <summary>
        /// The caller supplies the function that receives the dialog and produces the bool? result.
        /// </summary>
        bool? ShowNonMvvmDialog<TWindow>(IViewModelBase hostViewModel, TWindow dialog, Func<TWindow, bool?> showDialogFunction) where TWindow : Window, new();
        void ShowNonMvvmWindow(IViewModelBase hostViewModel, Window window);
        void Show<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new();
        void Show<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel) where TWindow : Window, new();
        Task ShowAsync<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new();
        Task ShowAsync<TWindow>(Window owner, IWindowViewModelBase viewModel) where TWindow : Window, new();
        Task ShowAsync<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel) where TWindow : Window, new();
        Task<bool> ShowDialogAsync<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new();
        Task<bool> ShowDialogAsync<TWindow>(Window owner, IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new();
        Task<bool> ShowRenderDialogAsync<TWindow>(Window owner, IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new();
        Task<bool> ShowDialogAsync<TWindow>(IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new();

        bool? ShowOpenFileDialog(IViewModelBase hostViewModel, OpenFileDialogSettings fileDialogSettings);
        bool? ShowFolderBrowserDialog(IViewModelBase hostViewModel, FolderBrowserDialogSettings folderBrowserDialogSettings);
        bool? ShowSaveFileDialog(IViewModelBase hostViewModel, SaveFileDialogSettings fileDialogSettings);

        void SetFocus(IViewModelBase viewModel, string? elementName);

        bool Activate(IViewModelBase viewModel);

        /// <summary>
        /// Despite its Async name this overload returns void, so callers cannot await it or observe
        /// its completion.
        /// </summary>
        void ShowDialogAsync<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new();
        bool? ShowDialog<TWindow>(IViewModelBase hostViewModel, IDialogViewModelBase viewModel) where TWindow : Window, new();
        bool? ShowNonMvvmDialog(Window dialog);
        /// <summary>
        /// Unlike most window members here, this one takes no host view model or owner.
        /// </summary>
        void ShowMainWindow<TWindow>(IWindowViewModelBase mainWindowViewModel) where TWindow : Window, new();
        bool? ShowDialog<TWindow>(IDialogViewModelBase viewModel) where TWindow : Window, new();
    }
}
