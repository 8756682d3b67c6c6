/*
 * Opens WPF windows, modal and modeless dialogs, message boxes and file or folder pickers for view
 * models, and runs every window operation on the UI thread through the injected dispatcher
 * service. The owner of a new window comes from the host view model's View, falling back to
 * Application.Current.MainWindow, or from the last entry of openDialogs. ShowMainWindow puts the
 * main window at the head of that list, and tracked dialogs are appended and then removed when
 * they close. The overloads that take no owner therefore require ShowMainWindow to have run first.
 * The delayed dialog methods disable the owner through EnableWindow, wait, then show a modeless
 * window and re-enable the owner on close or on cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.Messages;
using Telvonex.UI.UIDispatcher;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Controls;
using Window = System.Windows.Window;
using WindowStartupLocation = System.Windows.WindowStartupLocation;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using FrameworkElement = System.Windows.FrameworkElement;
using IInputElement = System.Windows.IInputElement;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using SWF = System.Windows.Forms;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// One shared instance matters because openDialogs holds the window stack; each separate
    /// instance would track only the windows it opened itself.
    /// </summary>
    [SingleInstance] // This service should be a singleton
    public class ViewService : IViewService
    {
        /// <summary>
        /// Every window, dialog and focus operation goes through this service, and the blocking
        /// overloads return the delegate's result from DispatchOnUIThread.
        /// </summary>
        IDispatcherService dispatcher;
        /// <summary>
        /// Draws the message boxes; the ShowMessageBox overloads all end in its ShowMessageBox
        /// call.
        /// </summary>
        IMessageDialogService messageDialogService;
        Window userDefinedMainWindow;

        /// <summary>
        /// Chains to the shared DispatcherService.Instance and, through the next constructor, a new
        /// MessageDialogService.
        /// </summary>
        public ViewService() :
            this(DispatcherService.Instance)
        { }


        public ViewService(IDispatcherService dispatcher) : 
            this(dispatcher, new MessageDialogService())
        { }

        /// <summary>
        /// Neither argument is checked, so a null dispatcher or dialog service only fails at the
        /// first call that uses it.
        /// </summary>
        internal ViewService(IDispatcherService dispatcher, IMessageDialogService messageDialogService)
        {
            this.dispatcher = dispatcher;
            this.messageDialogService = messageDialogService;
        }

        /// <summary>
        /// These owner-less overloads use the most recently tracked window as owner, which is the
        /// top tracked dialog or, when no dialog is open, the main window.
        /// </summary>
        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            return ShowMessageBox(openDialogs.Last.Value, messageBoxText, caption, button, icon, MessageBoxResult.OK);
        }

        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            return ShowMessageBox(openDialogs.Last.Value, messageBoxText, caption, button, icon, defaultResult, null, null);
        }

        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText)
        {
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            return ShowMessageBox(openDialogs.Last.Value, messageBoxText, caption, button, icon, MessageBoxResult.OK, actionText, cancelText);
        }

        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText)
        {
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            // The last tracked window is read inside the dispatched delegate, so it reflects the
            // list as the UI thread sees it at that moment.
            return dispatcher.DispatchOnUIThread(() => ShowMessageBox(openDialogs.Last.Value, messageBoxText, caption, button, icon, defaultResult, actionText, cancelText));
        }

        public MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, MessageBoxResult.OK);
        }

        public MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            Parameter.RequiresNotNull(hostViewModel);
            return ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, defaultResult, null, null);
        }

        public MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText)
        {
            Parameter.RequiresNotNull(hostViewModel);
            return ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, MessageBoxResult.OK, actionText, cancelText);
        }

        /// <summary>
        /// The owner is resolved on the UI thread and can be the main window or null when the host
        /// view model has no View.
        /// </summary>
        public MessageBoxResult ShowMessageBox(IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText)
        {
            Parameter.RequiresNotNull(hostViewModel);
            return dispatcher.DispatchOnUIThread(() =>
            {
                var hostView = SafeFindOwner(hostViewModel);
                return ShowMessageBox(hostView, messageBoxText, caption, button, icon, defaultResult, actionText, cancelText);
            });
        }

        public MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return ShowMessageBox(owner, messageBoxText, caption, button, icon, MessageBoxResult.OK);
        }

        public MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return ShowMessageBox(owner, messageBoxText, caption, button, icon, defaultResult, null, null);
        }

        public MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText)
        {
            return ShowMessageBox(owner, messageBoxText, caption, button, icon, MessageBoxResult.OK, actionText, cancelText);
        }

        /// <summary>
        /// The final overload, where all the others end up; it chooses the default button and hands
        /// caption and text to the dialog service, in that order.
        /// </summary>
        public MessageBoxResult ShowMessageBox(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText)
        {
            return dispatcher.DispatchOnUIThread(() =>
            {
                // Only OK and Yes make the action button the default; Cancel, No or None give
                // false.
                var isDefaultActionButton = (defaultResult == MessageBoxResult.OK || defaultResult == MessageBoxResult.Yes);

                return messageDialogService.ShowMessageBox(owner, caption, messageBoxText, button, icon, isDefaultActionButton, actionText, cancelText);
            });
        }

        /// <summary>
        /// The owner comes from the host's view, and the work is the private ShowDialogAsync below,
        /// which shows a modeless dialog while disabling the main window.
        /// </summary>
        public void ShowDialogAsync<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            dispatcher.DispatchOnUIThread(() =>
            {
                ShowDialogAsync<TWindow>(SafeFindOwner(hostViewModel), viewModel);
            });
        }

        /// <summary>
        /// The owner is the last tracked window, so a dialog opened while another tracked dialog is
        /// showing becomes that dialog's child.
        /// </summary>
        public void ShowDialogAsync<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            dispatcher.DispatchOnUIThread(() =>
            {
                ShowDialogAsync<TWindow>(openDialogs.Last.Value, viewModel);
            });
        }


        /// <summary>
        /// Blocks the caller until the modal dialog closes and returns its DialogResult.
        /// </summary>
        public bool? ShowDialog<TWindow>(IViewModelBase hostViewModel, IDialogViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(viewModel);
            return dispatcher.DispatchOnUIThread(() =>
            {
                return ShowDialog<TWindow>(SafeFindOwner(hostViewModel), viewModel);
            });
        }

        public bool? ShowDialog<TWindow>(IDialogViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            return dispatcher.DispatchOnUIThread(() =>
            {
                return ShowDialog<TWindow>(openDialogs.Last.Value, viewModel);
            });
        }

        /// <summary>
        /// Stack of tracked windows: the main window at the head and the most recently opened
        /// tracked dialog at the tail. The last entry is the default owner for every overload that
        /// takes no owner.
        /// </summary>
        readonly LinkedList<Window> openDialogs = new LinkedList<Window>();
        /// <summary>
        /// Shows TWindow modally with viewModel as DataContext and returns the window's
        /// DialogResult once it closes.
        /// </summary>
        public bool? ShowDialog<TWindow>(Window owner, IDialogViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(viewModel);
            return dispatcher.DispatchOnUIThread(() =>
            {
                
                // Owner is set before the window is shown, because WPF does not allow Owner to
                // change on a modal window once ShowDialog has been called.
                var dialog = new TWindow
                {
                    DataContext = viewModel,
                    Owner = owner
                };

                
            
                // When viewmodel has an initial position and is set to manual window startup location
                if (!Double.IsNaN(viewModel.Top) && !Double.IsNaN(viewModel.Left))
                {
                    // Both Top and Left must be numbers. For example, Top = 100 with Left = NaN
                    // keeps the window's own startup location.
                    dialog.WindowStartupLocation = WindowStartupLocation.Manual;
                }
                ((DialogViewModelBase)viewModel).DialogResultCommand = new RelayCommand((o) => dialog.DialogResult = (bool?) o);
                // Tracking happens before ShowDialog because that call blocks until the dialog
                // closes, and any owner-less calls made in the meantime must use this dialog as
                // their owner.
                openDialogs.AddLast(dialog);
                // The handler removes the dialog from openDialogs once it has closed.
                dialog.Closed += OnDialogClosed;
                return dialog.ShowDialog();
            });
        }

        /// <summary>
        /// The caller builds the window itself, so no DataContext or commands are wired; only
        /// Owner, tracking and modal display are handled here.
        /// </summary>
        public bool? ShowNonMvvmDialog(IViewModelBase hostViewModel, Window dialog)
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(dialog);
            return dispatcher.DispatchOnUIThread(() =>
            {
                dialog.Owner = SafeFindOwner(hostViewModel);
                openDialogs.AddLast(dialog);
                dialog.Closed += OnDialogClosed;
                return dialog.ShowDialog();
            });
        }

        /// <summary>
        /// Owned by the last tracked window and tracked like the MVVM dialogs.
        /// </summary>
        public bool? ShowNonMvvmDialog(Window dialog)
        {
            Parameter.RequiresNotNull(dialog);
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            return dispatcher.DispatchOnUIThread(() =>
            {
                dialog.Owner = openDialogs.Last.Value;
                openDialogs.AddLast(dialog);
                dialog.Closed += OnDialogClosed;
                return dialog.ShowDialog();
            });
        }

        /// <summary>
        /// showDialogFunction decides how the dialog is shown, and its return value is passed back
        /// unchanged. Tracking and removal on Closed happen either way.
        /// </summary>
        public bool? ShowNonMvvmDialog<TWindow>(IViewModelBase hostViewModel, TWindow dialog, Func<TWindow, bool?> showDialogFunction) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(dialog);
            return dispatcher.DispatchOnUIThread(() =>
            {
                dialog.Owner = SafeFindOwner(hostViewModel);
                openDialogs.AddLast(dialog);
                dialog.Closed += OnDialogClosed;
                return showDialogFunction.Invoke(dialog);
            });
        }

        /// <summary>
        /// Creates and shows the main window and gives its view model a close command. It must run
        /// before any of the overloads that take no owner.
        /// </summary>
        public void ShowMainWindow<TWindow>(IWindowViewModelBase mainWindowViewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(mainWindowViewModel);
            dispatcher.DispatchOnUIThread(() =>
            {
                userDefinedMainWindow = new TWindow
                {
                    DataContext = mainWindowViewModel,
                };

                mainWindowViewModel.CloseCommand = CreateCloseCommand(userDefinedMainWindow);
                userDefinedMainWindow.Show();
                // AddFirst keeps the main window at the head even if dialogs were already tracked.
                // No Closed handler is attached, so it stays in the list after it closes.
                openDialogs.AddFirst(userDefinedMainWindow);

            });
        }

        /// <summary>
        /// The window has no owner and is not tracked, so later owner-less calls never use it as
        /// their owner.
        /// </summary>
        public void Show<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            dispatcher.DispatchOnUIThread(() =>
            {
                var window = new TWindow
                {
                    DataContext = viewModel,
                };
                viewModel.CloseCommand = CreateCloseCommand(window);
                window.Show();
            });
        }

        /// <summary>
        /// The window is owned by the host's view but is not added to openDialogs.
        /// </summary>
        public void Show<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            Parameter.RequiresNotNull(hostViewModel);
            dispatcher.DispatchOnUIThread(() =>
            {
                var window = new TWindow
                {
                    DataContext = viewModel,
                    Owner = SafeFindOwner(hostViewModel)
                };
                viewModel.CloseCommand = CreateCloseCommand(window);
                window.Show();
            });
        }

        /// <summary>
        /// This method opens a window in a none blocking way. This method returns immediately.
        /// It does not check whether any other windows are open. Even show the window multiple times.
        /// </summary>
        public Task ShowAsync<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            var tcs = new TaskCompletionSource<bool>();
            dispatcher.BeginDispatchOnUIThread(() =>
            {
                var window = new TWindow
                {
                    DataContext = viewModel,
                };

                // The task completes with true when the window's Closed event fires.
                EventHandler closeHandler = (object o, EventArgs args) => tcs.SetResult(true);
                window.Closed += closeHandler;
                viewModel.CloseCommand = CreateCloseCommand(window);
                // Once the task completes, the handler is removed so the window no longer holds a
                // reference to the completion source.
                tcs.Task.ContinueWith(t => window.Closed -= closeHandler);
                window.Show();
            });
            return tcs.Task;
        }

        /// <summary>
        /// The window is centered over owner, which is not null-checked; a null owner leaves Owner
        /// unset.
        /// </summary>
        public Task ShowAsync<TWindow>(Window owner, IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            var tcs = new TaskCompletionSource<bool>();
            dispatcher.BeginDispatchOnUIThread(() =>
            {
                var window = new TWindow
                {
                    DataContext = viewModel,
                    Owner = owner,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };


                EventHandler closeHandler = (object o, EventArgs args) => tcs.SetResult(true);
                window.Closed += closeHandler;
                viewModel.CloseCommand = CreateCloseCommand(window);
                tcs.Task.ContinueWith(t => window.Closed -= closeHandler);
                window.Show();
            });
            return tcs.Task;
        }

        /// <summary>
        /// The window is shown only if the resolved owner is still open. The task is completed in
        /// both branches, so callers awaiting it do not wait forever when the owner has already
        /// closed.
        /// </summary>
        public Task ShowAsync<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(viewModel);
            var tcs = new TaskCompletionSource<bool>();
            dispatcher.BeginDispatchOnUIThread(() =>
            {
                var owner = SafeFindOwner(hostViewModel);
                // A null owner counts as not open, because no window in
                // Application.Current.Windows equals null. That case logs an empty name and
                // completes with false.
                if (IsWindowOpen(owner))
                {
                    var window = new TWindow
                    {
                        Owner = owner,
                        DataContext = viewModel,
                    };

                    EventHandler closeHandler = (object o, EventArgs args) =>
                    {
                        // Focus goes back to the owner before the task completes, so code
                        // continuing after the await sees the owner active.
                        owner?.Activate();
                        tcs.SetResult(true);
                    };
                    window.Closed += closeHandler;
                    viewModel.CloseCommand = CreateCloseCommand(window);
                    tcs.Task.ContinueWith(t => window.Closed -= closeHandler);
                    window.Show();
                }
                else
                {
                    Log.Info("Window is not open {0}", owner != null ? owner.Name : string.Empty);
                    tcs.SetResult(false);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// The host's window is resolved here and passed to the overload that takes the owner
        /// window.
        /// </summary>
        public Task<bool> ShowDialogAsync<TWindow>(IViewModelBase hostViewModel, IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(viewModel);

            var owner = SafeFindOwner(hostViewModel);
            return ShowDialogAsync<TWindow>(owner, viewModel, delay, ct);
        }

        /// <summary>
        /// Uses the last tracked window as owner, so ShowMainWindow must have run.
        /// </summary>
        public Task<bool> ShowDialogAsync<TWindow>(IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            Asserter.Requires(openDialogs.Count > 0, $"{nameof(ShowMainWindow)} must be called before using this method");
            return ShowDialogAsync<TWindow>(openDialogs.Last.Value, viewModel, delay, ct);
        }

        /// <summary>
        /// Disables the owner at once, waits for delay, then shows TWindow as a modeless owned
        /// window, so the owner is blocked without blocking any thread. Returns true when the
        /// dialog is shown and false when the owner closed during the wait. For example, with a 500
        /// ms delay, cancelling at 200 ms takes the catch path, and cancelling after the delay but
        /// before the UI thread runs the next step takes the IsCancellationRequested path.
        /// </summary>
        public async Task<bool> ShowDialogAsync<TWindow>(Window owner, IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(viewModel);

            var ownerHandle = dispatcher.DispatchOnUIThread(() =>
            {
                // The native handle is captured once and reused for every later EnableWindow call,
                // including the one in the Closed handler.
                var handle = new WindowInteropHelper(owner).Handle;
                NativeMethods.EnableWindow(handle, false);
                return handle;
            });

            try
            {
                // Task.Delay throws TaskCanceledException when ct is cancelled, and that exception
                // derives from OperationCanceledException, so the catch below handles it.
                await Task.Delay(delay, ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation during the wait must undo the earlier EnableWindow(false) and give
                // focus back before the exception is rethrown to the caller.
                dispatcher.DispatchOnUIThread(() =>
                {
                    NativeMethods.EnableWindow(ownerHandle, true);
                    if (owner != null)
                    {
                        owner.Activate();
                        owner.Focus();
                        Keyboard.Focus(owner);
                    }
                });
                throw;
            }

            var result = dispatcher.DispatchOnUIThread(() =>
            {
                // A token cancelled after the delay finished is handled here, on the UI thread,
                // before any window is created.
                if (ct.IsCancellationRequested)
                {
                    NativeMethods.EnableWindow(ownerHandle, true);
                    ct.ThrowIfCancellationRequested();
                }

                if (!IsWindowOpen(owner))
                {
                    Log.Info("Window is not open {0}", owner != null ? owner.Name : string.Empty);
                    return false;
                }

                // This window is not added to openDialogs, so owner-less calls made while it is
                // open still use the previous tracked window.
                var dialog = new TWindow
                {
                    DataContext = viewModel,
                    Owner = owner
                };

                viewModel.CloseCommand = CreateCloseCommand(dialog);
                // Closing the dialog re-enables the owner and gives it activation, logical focus
                // and keyboard focus.
                dialog.Closed += (object sender, EventArgs args) =>
                {
                    NativeMethods.EnableWindow(ownerHandle, true);
                    if (owner != null)
                    {
                        owner.Activate();
                        owner.Focus();
                        Keyboard.Focus(owner);
                    }
                };

                dialog.Show();
                return true;
            });

            return result;
        }

        /// <summary>
        /// Follows the same disable, delay and cancel steps as ShowDialogAsync, but the dialog has
        /// no Owner and opens centered on the screen. Activating any window in the owner chain is
        /// redirected to the dialog, so the disabled owner does not end up in front on its own.
        /// </summary>
        public async Task<bool> ShowRenderDialogAsync<TWindow>(Window owner, IWindowViewModelBase viewModel, TimeSpan delay, CancellationToken ct) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(viewModel);

            var ownerHandle = dispatcher.DispatchOnUIThread(() =>
            {
                var handle = new WindowInteropHelper(owner).Handle;
                NativeMethods.EnableWindow(handle, false);
                return handle;
            });

            try
            {
                await Task.Delay(delay, ct);
            }
            catch (OperationCanceledException)
            {
                dispatcher.DispatchOnUIThread(() =>
                {
                    NativeMethods.EnableWindow(ownerHandle, true);
                    if (owner != null)
                    {
                        owner.Activate();
                        owner.Focus();
                        Keyboard.Focus(owner);
                    }
                });
                throw;
            }

            var result = dispatcher.DispatchOnUIThread(() =>
            {
                if (ct.IsCancellationRequested)
                {
                    NativeMethods.EnableWindow(ownerHandle, true);
                    ct.ThrowIfCancellationRequested();
                }

                if (!IsWindowOpen(owner))
                {
                    Log.Info("Window is not open {0}", owner != null ? owner.Name : string.Empty);
                    return false;
                }

                var dialog = new TWindow
                {
                    DataContext = viewModel,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                viewModel.CloseCommand = CreateCloseCommand(dialog);
                EventHandler onDisabledOwnerActivated = (object sender, EventArgs args) =>
                {
                    // Brings the dialog back from minimized and gives it activation and focus each
                    // time an owner in the chain is activated.
                    if (dialog is not null)
                    {
                        if (dialog.WindowState == WindowState.Minimized)
                        {
                            dialog.WindowState = WindowState.Normal;
                        }
                        dialog.Activate();
                        dialog.Focus();
                        Keyboard.Focus(dialog);
                    }
                };

                // Walks the Owner chain. For example, if owner B is owned by main window A, the
                // handler is attached to both B and A.
                var parentWindow = owner;
                while (parentWindow != null)
                {
                    parentWindow.Activated += onDisabledOwnerActivated;
                    parentWindow = parentWindow.Owner;
                }

                // On close the owner is re-enabled and the same chain is walked again to detach
                // the handler; parentWindow is reset because the loop above left it null.
                dialog.Closed += (object sender, EventArgs args) =>
                {
                    NativeMethods.EnableWindow(ownerHandle, true);
                    if (owner != null)
                    {
                        parentWindow = owner;
                        while (parentWindow != null)
                        {
                            parentWindow.Activated -= onDisabledOwnerActivated;
                            parentWindow = parentWindow.Owner;
                        }
                        owner.Activate();
                        owner.Focus();
                        Keyboard.Focus(owner);
                    }
                };

                dialog.Show();
                return true;
            });

            return result;
        }

        /// <summary>
        /// Shows the caller-built window modelessly under the host's window, without tracking it or
        /// wiring commands.
        /// </summary>
        public void ShowNonMvvmWindow(IViewModelBase hostViewModel, Window window)
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(window);
            dispatcher.DispatchOnUIThread(() =>
            {
                window.Owner = SafeFindOwner(hostViewModel);
                window.Show();
            });
        }

        /// <summary>
        /// fileDialogSettings serves as both input and output: FileName and FileNames are copied
        /// back only when the dialog returns true, and Cancel leaves them unchanged.
        /// </summary>
        public bool? ShowOpenFileDialog(IViewModelBase hostViewModel, OpenFileDialogSettings fileDialogSettings)
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(fileDialogSettings);
            return dispatcher.DispatchOnUIThread(() =>
            {
                var dialog = new OpenFileDialog
                {
                    AddExtension = fileDialogSettings.AddExtension,
                    CheckFileExists = fileDialogSettings.CheckFileExists,
                    CheckPathExists = fileDialogSettings.CheckPathExists,
                    DefaultExt = fileDialogSettings.DefaultExt,
                    DereferenceLinks = fileDialogSettings.DereferenceLinks,
                    FileName = fileDialogSettings.FileName,
                    Filter = fileDialogSettings.Filter,
                    FilterIndex = fileDialogSettings.FilterIndex,
                    InitialDirectory = PathHelper.GetSafePath(fileDialogSettings.InitialDirectory),
                    Multiselect = fileDialogSettings.MultipleSelect,
                    RestoreDirectory = fileDialogSettings.RestoreDirectory,
                    Title = fileDialogSettings.Title,
                    ValidateNames = fileDialogSettings.ValidateNames,
                };
                var result = ShowFileBrowserDialog(dialog, hostViewModel);
                if (result == true)
                {
                    fileDialogSettings.FileName = dialog.FileName;
                    fileDialogSettings.FileNames = dialog.FileNames;
                }
                return result;
            });
        }

        /// <summary>
        /// Uses the WinForms folder picker, with the WPF owner wrapped in WindowWrapper. It returns
        /// true only for DialogResult.OK and never null, even though the return type is bool?.
        /// </summary>
        public bool? ShowFolderBrowserDialog(IViewModelBase hostViewModel, FolderBrowserDialogSettings folderBrowserDialogSettings)
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(folderBrowserDialogSettings);
            return dispatcher.DispatchOnUIThread(() =>
            {
                var folderBrowserDialog = new SWF.FolderBrowserDialog
                {
                    Description = folderBrowserDialogSettings.BrowserDescription,
                    SelectedPath = folderBrowserDialogSettings.SelectedPath,
                    RootFolder = folderBrowserDialogSettings.RootFolder,
                    ShowNewFolderButton = folderBrowserDialogSettings.ShowNewFolderButton
                };
                var result = folderBrowserDialog.ShowDialog(new WindowWrapper(SafeFindOwner(hostViewModel)));
                // SelectedPath is copied back whatever the result, so after Cancel the settings
                // hold the dialog's SelectedPath.
                folderBrowserDialogSettings.SelectedPath = folderBrowserDialog.SelectedPath;
                return result == SWF.DialogResult.OK;
            });
        }

        /// <summary>
        /// Works like ShowOpenFileDialog, with the save-specific prompts, and copies the names back
        /// only on true.
        /// </summary>
        public bool? ShowSaveFileDialog(IViewModelBase hostViewModel, SaveFileDialogSettings fileDialogSettings)
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNull(fileDialogSettings);
            return dispatcher.DispatchOnUIThread(() =>
            {
                var dialog = new SaveFileDialog
                {
                    AddExtension = fileDialogSettings.AddExtension,
                    CheckFileExists = fileDialogSettings.CheckFileExists,
                    CheckPathExists = fileDialogSettings.CheckPathExists,
                    CreatePrompt = fileDialogSettings.CreatePrompt,
                    DefaultExt = fileDialogSettings.DefaultExt,
                    DereferenceLinks = fileDialogSettings.DereferenceLinks,
                    FileName = fileDialogSettings.FileName,
                    Filter = fileDialogSettings.Filter,
                    FilterIndex = fileDialogSettings.FilterIndex,
                    InitialDirectory = PathHelper.GetSafePath(fileDialogSettings.InitialDirectory),
                    OverwritePrompt = fileDialogSettings.OverwritePrompt,
                    RestoreDirectory = fileDialogSettings.RestoreDirectory,
                    Title = fileDialogSettings.Title,
                    ValidateNames = fileDialogSettings.ValidateNames,
                };
                var result = ShowFileBrowserDialog(dialog, hostViewModel);
                if (result == true)
                {
                    fileDialogSettings.FileName = dialog.FileName;
                    fileDialogSettings.FileNames = dialog.FileNames;
                }
                return result;
            });
        }

        /// <summary>
        /// Sets logical focus to a named element inside the view model's view. It logs and stops
        /// when there is no view, and stops silently when the view's Element is not a
        /// FrameworkElement.
        /// </summary>
        public void SetFocus(IViewModelBase viewModel, string elementName)
        {
            Parameter.RequiresNotNull(viewModel);
            Parameter.RequiresNotNullOrWhiteSpace(elementName);

            dispatcher.DispatchOnUIThread(() =>
            {
                if(viewModel.View == null)
                {
                    Log.Error("Could not set focus, no view found");
                    return;
                }

                if (!(viewModel.View.Element is FrameworkElement host))
                {
                    return;
                }
                // FindName searches the host's XAML name scope, so elementName must match an
                // x:Name in that scope.
                var element = host.FindName(elementName) as IInputElement;
                Parameter.RequiresNotNull(element, "The element name was not found, maybe you forgot to set x:Name in XAML.");
                if (element is not null)
                {
                    FocusManager.SetFocusedElement(host, element);
                }
            });
        }

        /// <summary>
        /// Returns false when no window can be resolved, otherwise the result of Window.Activate.
        /// Because SafeFindOwner falls back to the main window, a view model without a View
        /// activates the main window.
        /// </summary>
        public bool Activate(IViewModelBase viewModel)
        {
            Parameter.RequiresNotNull(viewModel);
            return dispatcher.DispatchOnUIThread(() =>
            {
                var window = SafeFindOwner(viewModel);
                if (window == null)
                {
                    Log.Error("Could not find window to activate");
                    return false;
                }

                return window.Activate();
            });
        }

        /// <summary>
        /// Application.Current.Windows lists only windows that have not closed, so a closed window
        /// is reported as not open.
        /// </summary>
        static bool IsWindowOpen<TWindow>(TWindow window) where TWindow : Window
        {
            return Application.Current.Windows.OfType<TWindow>().Any(w => w.Equals(window));
        }

        /// <summary>
        /// The command closes the window through the dispatcher, so it can be executed from any
        /// thread.
        /// </summary>
        RelayCommand CreateCloseCommand(Window window)
        {
            return new RelayCommand(() => dispatcher.DispatchOnUIThread(window.Close));
        }

        /// <summary>
        /// Runs on the UI thread, inside a dispatched delegate. It disables the application's main
        /// window, not necessarily the owner, and shows the dialog modelessly. For example, when
        /// the owner is another dialog, the main window is disabled and that owner stays enabled.
        /// The dialog is tracked, so later owner-less calls use it as their owner.
        /// </summary>
        void ShowDialogAsync<TWindow>(Window owner, IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);
            var dialog = new TWindow
            {
                DataContext = viewModel,
                Owner = owner
            };
            viewModel.CloseCommand = CreateCloseCommand(dialog);
            var mainWindowHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;

            // The main window is re-enabled and the owner activated in Closing, before the dialog
            // has finished closing, and OnDialogClosed then removes the dialog from tracking.
            dialog.Closing += (object? sender, System.ComponentModel.CancelEventArgs args) =>
            {
                NativeMethods.EnableWindow(mainWindowHandle, true);
                owner?.Activate();
            };

            NativeMethods.EnableWindow(mainWindowHandle, false);
            openDialogs.AddLast(dialog);
            dialog.Closed += OnDialogClosed;
            dialog.Show();
        }

        /// <summary>
        /// Shows the dialog once and, if it fails with ArgumentException or FileNotFoundException,
        /// retries once from the Documents folder. A failure in the retry reaches the caller.
        /// </summary>
        private bool? ShowFileBrowserDialog(FileDialog dialog, IViewModelBase hostViewModel)
        {
            try
            {
                return dialog.ShowDialog(SafeFindOwner(hostViewModel));
            }
            catch (ArgumentException ex)
            {
                return HandleShowDialogError(dialog, hostViewModel, ex);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                return HandleShowDialogError(dialog, hostViewModel, ex);
            }
        }

        /// <summary>
        /// Logs the rejected initial directory, switches to the Documents path and shows the dialog
        /// again with the same owner.
        /// </summary>
        private bool? HandleShowDialogError(FileDialog dialog, IViewModelBase hostViewModel, Exception exception)
        {
            Log.Warn($"Failed to open file dialog with initial directory: '{dialog.InitialDirectory}'. Exception: {exception}");
            dialog.InitialDirectory = PathHelper.GetMyDocumentsPath();
            return dialog.ShowDialog(SafeFindOwner(hostViewModel));
        }


        /// <summary>
        /// Detaches itself and removes the closed window from openDialogs. LinkedList.Remove takes
        /// out the first matching node, so dialogs closed out of order are removed correctly.
        /// </summary>
        private void OnDialogClosed(object sender, EventArgs e)
        {
            var closed = (Window)sender;
            closed.Closed -= OnDialogClosed;
            openDialogs.Remove(closed);
        }

        /// <summary>
        /// Resolves a window for the host view model on the UI thread: the View's FindOwner result,
        /// otherwise the application's main window, otherwise null when there is no Application. A
        /// null result leaves Owner unset wherever it is used.
        /// </summary>
        Window SafeFindOwner(IViewModelBase hostViewModel)
        {
            return dispatcher.DispatchOnUIThread(() =>
            {
                var host = hostViewModel.View;
                if (host is not null)
                {
                    return host.FindOwner();
                }
                Log.Warn("View is not set on {0}, attempting to default to main window", hostViewModel);
                if (Application.Current is not null)
                {
                    return Application.Current.MainWindow;
                }
                Log.Error("No application found");
                return null;
            });
        }
    }
}
