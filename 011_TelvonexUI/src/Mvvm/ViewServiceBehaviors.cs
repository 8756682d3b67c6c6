/*
 * Ties a FrameworkElement view to a ViewModelBase data context through an attached boolean
 * property. Setting it true gives the view model a View wrapper, hooks DataContextChanged, Loaded
 * and Unloaded, and stores the current data context in a private attached property. Setting it
 * false removes those handlers and clears the view model's View. Loaded and Unloaded call the view
 * model's Load and Unload, guarded by its IsLoaded flag so each runs only on a real state change.
 * The stored data context lets the handlers still find the view model while DataContext holds
 * WPF's disconnected-item placeholder.
 */
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Provides behaviors for view service
    /// </summary>
    public static class ViewServiceBehaviors
    {
        /// <summary>
        /// True connects the element; false, or any value that is not a boolean, disconnects it.
        /// </summary>
        public static readonly DependencyProperty IsConnectedToViewModelProperty =
            DependencyProperty.RegisterAttached("IsConnectedToViewModel", typeof(bool), typeof(ViewServiceBehaviors), new UIPropertyMetadata(OnIsConnectedToViewModelPropertyChanged));

        // ReSharper disable once InconsistentNaming
        private const string DisconnectedItemTypeName = "MS.Internal.NamedObject";

        /// <summary>
        /// Keeps the last data context seen, which GetViewModelBase falls back to when DataContext
        /// is null or the disconnected placeholder.
        /// </summary>
        private static readonly DependencyProperty StoredDataContextProperty =
            DependencyProperty.RegisterAttached("StoredDataContext", typeof(object), typeof(ViewServiceBehaviors));

        public static bool GetIsConnectedToViewModel(DependencyObject target)
        {
            return (bool)target.GetValue(IsConnectedToViewModelProperty);
        }

        public static void SetIsConnectedToViewModel(DependencyObject target, bool value)
        {
            target.SetValue(IsConnectedToViewModelProperty, value);
        }

        private static object GetStoredDataContext(DependencyObject target)
        {
            return target.GetValue(StoredDataContextProperty);
        }

        private static void SetStoredDataContext(DependencyObject target, object value)
        {
            target.SetValue(StoredDataContextProperty, value);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "It is checked in advance")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "It is checked in advance")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "It is checked in advance")]
        private static void OnIsConnectedToViewModelPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Nothing is wired in the designer, so design-time data contexts never reach the
            // ViewModelBase check that would throw.
            if (DesignerProperties.GetIsInDesignMode(target))
            {
                return;
            }

            if (!(target is FrameworkElement))
            {
                throw new InvalidOperationException("Can not connect a view that does not derive from FrameworkElement");
            }

            // A null new value, as when the property is cleared, also takes the disconnect path.
            if (e.NewValue is bool && (bool)e.NewValue)
            {
                ConnectView((FrameworkElement)target);
            }
            else
            {
                DisconnectView((FrameworkElement)target);
            }
        }

        private static void ConnectView(FrameworkElement view)
        {
            // Runs before any handler is attached, so a data context that is not a ViewModelBase
            // throws and leaves the view unhooked.
            AssignViewToViewModel(view);

            view.DataContextChanged += DataContextChanged;
            view.Loaded += OnLoaded;
            view.Unloaded += OnUnloaded;

            SetStoredDataContext(view, view.DataContext);
        }

        private static void DisconnectView(FrameworkElement view)
        {
            if (view == null)
            {
                return;
            }

            // The stored context is cleared together with the handler that keeps it current.
            view.DataContextChanged -= DataContextChanged;
            SetStoredDataContext(view, null);

            view.Loaded -= OnLoaded;
            view.Unloaded -= OnUnloaded;

            if (view.DataContext is ViewModelBase viewModel)
            {
                viewModel.View = null;
            }
        }

        private static void DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The outgoing view model is unloaded if still loaded and detached from the view
            // before the new one gets its View.
            if (e.OldValue is ViewModelBase oldValue)
            {
                if (!oldValue.IsUnloaded)
                {
                    oldValue.Unload();
                }

                oldValue.View = null;
            }

            var view = (FrameworkElement)sender;
            // A null new value is stored too, and AssignViewToViewModel then returns early without
            // throwing.
            SetStoredDataContext(view, e.NewValue);
            AssignViewToViewModel(view);
        }

        private static void AssignViewToViewModel(FrameworkElement view)
        {
            if (view == null || view.DataContext == null)
            {
                return;
            }

            // The placeholder is recognised by its type name as a string rather than by a type
            // reference.
            if (view.DataContext.GetType().ToString() == DisconnectedItemTypeName)
            {
                Log.Debug("Disconnected item in assign to view model: {0}", view.GetType());
                return;
            }

            var viewModelBase = view.DataContext as ViewModelBase;
            if (viewModelBase == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Cannot connect a DataContext that does not derive from ViewModelBase, types: {0}:{1}", view.GetType(), view.DataContext.GetType()));
            }

            viewModelBase.View = new View(view);

            // Loaded has already fired for a view that is loaded, so a view model arriving later
            // is loaded here.
            if (view.IsLoaded && !viewModelBase.IsLoaded)
            {
                viewModelBase.Load();
            }
        }

        private static void OnLoaded(object sender, EventArgs e)
        {
            var view = (FrameworkElement)sender;
            var viewModel = GetViewModelBase(view);
            // The IsLoaded check on the view model keeps a repeated Loaded event from calling Load
            // twice.
            if (viewModel != null && view.IsLoaded && !viewModel.IsLoaded)
            {
                viewModel.Load();
            }
        }

        private static void OnUnloaded(object sender, EventArgs e)
        {
            var viewModel = GetViewModelBase(sender);
            if (viewModel != null && viewModel.IsLoaded)
            {
                viewModel.Unload();
            }
        }

        private static ViewModelBase GetViewModelBase(object obj)
        {
            // A sender that is not a FrameworkElement throws on this cast; the null check only
            // covers a null sender.
            var view = (FrameworkElement)obj;
            if (view == null)
            {
                return null;
            }

            if (view.DataContext != null && view.DataContext.GetType().ToString() != DisconnectedItemTypeName)
            {
                return view.DataContext as ViewModelBase;
            }

            // Used when DataContext is null or the disconnected placeholder, so Unloaded can still
            // unload the view model the view last held.
            return GetStoredDataContext(view) as ViewModelBase;
        }
    }
}
