/*
 * Attached properties that, once a window is loaded, either lock its minimum size to its content
 * or set which title bar elements are shown. Each change handler does nothing in the designer. If
 * the target is not yet loaded, the handler subscribes a one-shot Loaded handler that unsubscribes
 * itself and applies the setting then. Title bar work is passed to NativeMethods and sizing work
 * to WindowHelper.SetupResizing.
 */
using System.ComponentModel;
using System.Windows;
using Window = System.Windows.Window;

namespace Telvonex.UI
{
    public static class WindowBehaviors
    {
        /// <summary>
        /// Has no default in its metadata, so it starts false and nothing happens until it is set
        /// to true.
        /// </summary>
        public static readonly DependencyProperty SetupResizingProperty =
            DependencyProperty.RegisterAttached("SetupResizing", typeof (bool), typeof (WindowBehaviors),
                new PropertyMetadata(SetupResizingChanged));

        /// <summary>
        /// The four button properties default to true and share one change handler, so changing any
        /// one of them reapplies all four current values together.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.RegisterAttached("ShowIcon", typeof (bool), typeof (WindowBehaviors),
                new PropertyMetadata(true, TitleBarButtonsChanged));

        public static readonly DependencyProperty ShowMinimizeProperty =
            DependencyProperty.RegisterAttached("ShowMinimize", typeof (bool), typeof (WindowBehaviors),
                new PropertyMetadata(true, TitleBarButtonsChanged));

        public static readonly DependencyProperty ShowMaximizeProperty =
            DependencyProperty.RegisterAttached("ShowMaximize", typeof (bool), typeof (WindowBehaviors),
                new PropertyMetadata(true, TitleBarButtonsChanged));

        public static readonly DependencyProperty ShowCloseProperty =
            DependencyProperty.RegisterAttached("ShowClose", typeof (bool), typeof (WindowBehaviors),
                new PropertyMetadata(true, TitleBarButtonsChanged));

        public static bool GetSetupResizing(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(SetupResizingProperty);
        }

        public static void SetSetupResizing(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(SetupResizingProperty, value);
        }

        public static bool GetShowIcon(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(ShowIconProperty);
        }

        public static void SetShowIcon(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(ShowIconProperty, value);
        }

        public static bool GetShowMinimize(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(ShowMinimizeProperty);
        }

        public static void SetShowMinimize(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(ShowMinimizeProperty, value);
        }

        public static bool GetShowMaximize(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(ShowMaximizeProperty);
        }

        public static void SetShowMaximize(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(ShowMaximizeProperty, value);
        }

        public static bool GetShowClose(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(ShowCloseProperty);
        }

        public static void SetShowClose(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(ShowCloseProperty, value);
        }

        private static void SetupResizingChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(dependencyObject))
                return;

            bool newValue = (bool) e.NewValue;

            // The cast means this property may only be set on a FrameworkElement. Setting it to
            // false only skips the work and does not undo an earlier setup.
            var frameworkElement = (FrameworkElement) dependencyObject;
            if (newValue)
            {
                // Measuring against ActualWidth and ActualHeight needs a completed layout, which
                // is why the work waits for Loaded when the element is not loaded yet.
                if (frameworkElement.IsLoaded)
                    SetupResizing(frameworkElement);
                else
                    frameworkElement.Loaded += FrameworkElementLoadedForSetupResizing;
            }
        }

        private static void TitleBarButtonsChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(dependencyObject))
                return;

            // Setting any button property on an element that is not a Window throws
            // InvalidCastException here.
            var window = (Window) dependencyObject;
            if (window.IsLoaded)
                UpdateTitleBarButtons(window);
            else
                window.Loaded += WindowLoadedForTitleBarButtons;
        }

        private static void UpdateTitleBarButtons(Window window)
        {
            // All four values are read at apply time, so settings made before loading are combined
            // into one call.
            var nativeMethods = new NativeMethods(window);
            nativeMethods.SetTitleBarButtons(GetShowIcon(window), GetShowMinimize(window), GetShowMaximize(window),
                GetShowClose(window));
        }

        private static void FrameworkElementLoadedForSetupResizing(object sender, RoutedEventArgs e)
        {
            var frameworkElement = (FrameworkElement) sender;
            // Removing the handler first keeps it from running again on later Loaded events, which
            // fire each time the element is reconnected to a visual tree.
            frameworkElement.Loaded -= FrameworkElementLoadedForSetupResizing;

            // The value is read again because it may have been set back to false between
            // subscribing and loading.
            if (GetSetupResizing(frameworkElement))
                SetupResizing(frameworkElement);
        }

        private static void WindowLoadedForTitleBarButtons(object sender, RoutedEventArgs e)
        {
            var window = (Window) sender;
            window.Loaded -= WindowLoadedForTitleBarButtons;

            UpdateTitleBarButtons(window);
        }

        private static void SetupResizing(FrameworkElement frameworkElement)
        {
            WindowHelper.SetupResizing(frameworkElement);
        }
    }
}
