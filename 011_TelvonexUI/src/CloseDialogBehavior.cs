/*
 * Intercepts a window's Closing event through an attached behavior. While CanBeClosed is false,
 * each close attempt runs Command and is then cancelled, so the command decides what closing does.
 * Initialize subscribes to Closing, and Uninitialize unsubscribes and clears both properties.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI
{
    public class CloseDialogBehavior : BehaviorBase<Window>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(CloseDialogBehavior));

        /// <summary>
        /// Registered without metadata, so CanBeClosed defaults to false and every close attempt is
        /// intercepted until it is set to true.
        /// </summary>
        public static readonly DependencyProperty CanBeClosedProperty = DependencyProperty.Register(
            "CanBeClosed", typeof(bool), typeof(CloseDialogBehavior));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public bool CanBeClosed
        {
            get { return (bool)GetValue(CanBeClosedProperty); }
            set { SetValue(CanBeClosedProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Closing += OnClosing;
        }

        protected override void Uninitialize()
        {
            AssociatedObject.Closing -= OnClosing;
            ClearValue(CanBeClosedProperty);
            ClearValue(CommandProperty);
            base.Uninitialize();
        }

        /// <summary>
        /// Command is executed with a null parameter and must be non-null whenever CanBeClosed is
        /// false, because it is called without a check.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs args)
        {
            if (!CanBeClosed)
            {
                Command.Execute(null);
                args.Cancel = true;
            }
        }
    }
}
