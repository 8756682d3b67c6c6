using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Allows for binding of the passwordbox on the UI to a property on the VM
    /// </summary>
    public static class PasswordBoxBehaviors
    {
        /// <summary>
        /// The password property
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password",
                typeof(string), typeof(PasswordBoxBehaviors),
                new UIPropertyMetadata(PasswordPropertyChanged));

        /// <summary>
        /// Initializes the <see cref="PasswordBoxBehaviors"/> class.
        /// </summary>
        static PasswordBoxBehaviors()
        {
            // The handler is registered for every PasswordBox with handledEventsToo true, so
            // typing updates the attached Password value even if another handler marked the event
            // handled.
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(PasswordBoxChanged), true);
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns></returns>
        public static string GetPassword(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(PasswordProperty);
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="value">The value.</param>
        public static void SetPassword(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// Passwords the property changed.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="eventArgs">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void PasswordPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // A null from the binding clears the box instead of being assigned as null.
            string newValue = (eventArgs.NewValue as string) ?? string.Empty;

            if (dependencyObject is PasswordBox passwordBox)
            {
                // This comparison ends the round trip: writing the box raises PasswordChanged,
                // which writes the attached property back, and an equal value stops there.
                if (passwordBox.Password != newValue)
                {
                    passwordBox.Password = newValue;
                }
            }
        }

        /// <summary>
        /// Passwords the box changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private static void PasswordBoxChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            // Each change in the box is pushed into the attached property, and a two-way binding
            // carries it on to the view model.
            SetPassword(passwordBox, passwordBox?.Password);
        }
    }
}
