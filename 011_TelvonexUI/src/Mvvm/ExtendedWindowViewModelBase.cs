/*
 * Adds window-chrome behaviour on top of WindowViewModelBase: a bindable WindowState plus
 * minimize, maximize/restore and help commands, each a RelayCommand created once in the
 * constructor. Minimize and maximize/restore only change State and leave the view to react to it.
 * Help is handed to ShowHelp, which every subclass must supply.
 */
using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    public abstract class ExtendedWindowViewModelBase : WindowViewModelBase, IExtendedWindowViewModelBase
    {
        private readonly RelayCommand minimizeCommand;
        private readonly RelayCommand maximizeRestoreCommand;
        private readonly RelayCommand helpCommand;

        protected ExtendedWindowViewModelBase()
        {
            this.minimizeCommand = new RelayCommand(() => State = WindowState.Minimized);
            this.maximizeRestoreCommand = new RelayCommand(MaximizeRestore);
            this.helpCommand = new RelayCommand(ShowHelp);
        }

        public WindowState State
        {
            get => Get<WindowState>();
            set => Set(value);
        }

        public ICommand MinimizeCommand => this.minimizeCommand;

        public ICommand MaximizeRestoreCommand => this.maximizeRestoreCommand;

        public ICommand HelpCommand => this.helpCommand;

        public virtual Visibility CloseVisibility => Visibility.Visible;

        public virtual Visibility HelpVisibility => Visibility.Visible;

        public virtual void MaximizeRestore()
        {
            // Any state other than Maximized, including Minimized, goes to Maximized, and
            // Maximized goes back to Normal.
            this.State = this.State == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        protected abstract void ShowHelp();
    }
}
