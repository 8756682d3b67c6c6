using Telvonex.UI.Controls.Passwords.Private;
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.Passwords
{
    /// <summary>
    /// Represents a <see cref="HeaderedContentControl"/> for displaying the strength of
    /// a password from <see cref="PasswordBox"/> through Data Binding.
    /// </summary>
    [TemplateVisualState(Name = "NoPassword", GroupName = "StrengthStates")]
    [TemplateVisualState(Name = "Weak", GroupName = "StrengthStates")]
    [TemplateVisualState(Name = "Medium", GroupName = "StrengthStates")]
    [TemplateVisualState(Name = "Good", GroupName = "StrengthStates")]
    [TemplateVisualState(Name = "Strong", GroupName = "StrengthStates")]
    public class PasswordStrengthMeter : HeaderedContentControl
    {
        /// <summary>
        /// Using a DependencyProperty as the backing store for Strength. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty StrengthProperty =
            DependencyProperty.Register(nameof(Strength), typeof(PasswordStrength), typeof(PasswordStrengthMeter));

        /// <summary>
        /// Using a DependencyProperty as the backing store for Password. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(
                nameof(Password),
                typeof(string),
                typeof(PasswordStrengthMeter),
                new PropertyMetadata(OnPasswordChanged));

        /// <summary>
        /// Registers the default style key so the theme supplies this control's template and its
        /// StrengthStates visual states.
        /// </summary>
        static PasswordStrengthMeter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PasswordStrengthMeter),
                new FrameworkPropertyMetadata(typeof(PasswordStrengthMeter)));
        }

        /// <summary>
        /// The current <see cref="PasswordStrength"/> of the password.
        /// </summary>
        public PasswordStrength Strength
        {
            get => (PasswordStrength)GetValue(StrengthProperty);
            set => SetValue(StrengthProperty, value);
        }

        /// <summary>
        /// The password.
        /// </summary>
        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// Strength is recomputed only here, so setting Strength directly is overwritten on the
        /// next Password change and does not move the visual state.
        /// </summary>
        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var meter = (PasswordStrengthMeter)d;
            // A null or non-string value reaches the calculator as null and yields NoPassword.
            meter.Strength = PasswordStrengthCalculator.GetPasswordStrength(e.NewValue as string);
            // Transitions are animated; a value outside the five named states leaves the current
            // state unchanged.
            meter.UpdateVisualState();
        }

        private void UpdateVisualState()
        {
            switch (Strength)
            {
                case PasswordStrength.NoPassword:
                    VisualStateManager.GoToState(this, "NoPassword", true);
                    break;
                case PasswordStrength.Weak:
                    VisualStateManager.GoToState(this, "Weak", true);
                    break;
                case PasswordStrength.Medium:
                    VisualStateManager.GoToState(this, "Medium", true);
                    break;
                case PasswordStrength.Good:
                    VisualStateManager.GoToState(this, "Good", true);
                    break;
                case PasswordStrength.Strong:
                    VisualStateManager.GoToState(this, "Strong", true);
                    break;
            }
        }
    }
}
