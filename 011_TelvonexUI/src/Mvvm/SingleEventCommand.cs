using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Attach event command behavior for provided event
    /// Command: the command being invoked with matching Event
    /// CommandParameter: the parameter passed into command
    /// Event: the event being attached to
    /// use: 
    ///     <Button Width="260" Height="34" local:SingleEventCommand.Command="{Binding ButtonCommand}" local:SingleEventCommand.Event="MouseEnter" Content="Click Me!" FontFamily="Trebuchet MS" />
    ///     <ListBox x:Name="myList" DisplayMemberPath="Name" local:SingleEventCommand.Command="{Binding SelectCommand}" local:SingleEventCommand.Event="SelectionChanged" local:SingleEventCommand.CommandParameter="{Binding ElementName=myList,Path=SelectedItem}" />
    /// </summary>
    public static class SingleEventCommand
    {
        #region Helper Classes

        /// <summary>
        /// Utility class that generates the EventHandler dynamically at runtime and attaches to the desired event
        /// </summary>
        private sealed class EventHooker
        {
            /// <summary>
            /// Does the actual hooking up of the event handler
            /// </summary>
            public Delegate GetNewEventHandlerToRunCommand(EventInfo eventInfo)
            {
                // Both checks run before CreateDelegate so a bad EventInfo fails with an argument
                // exception instead of a reflection error.
                ArgumentNullException.ThrowIfNull(eventInfo, nameof(eventInfo));

                // The handler is bound to OnEventRaised(object, EventArgs), so CreateDelegate only
                // succeeds for delegate types whose parameters those types can accept, such as
                // EventHandler or RoutedEventHandler.
                if (eventInfo.EventHandlerType == null)
                    throw new ArgumentException("EventHandlerType is null");

                // Create Generic Handler with parameter types of sender and event args from provided event info
                return Delegate.CreateDelegate(eventInfo.EventHandlerType,
                                        this,
                                        GetType().GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic));
            }

            /// <summary>
            /// Implements our Generic Event Handler
            /// </summary>
            private void OnEventRaised(Object sender, EventArgs e)
            {
                // This is the object the Event Handler is attached to
                if (sender is DependencyObject dependencyObject && dependencyObject is not null)
                {
                    // Command and parameter are read when the event fires, not when it is hooked,
                    // so bindings that change later are honored.
                    ICommand cmd = (ICommand)dependencyObject.GetValue(CommandProperty);

                    // Prefer the given command parameter otherwise try the event args
                    object commandParameter = dependencyObject.GetValue(CommandParameterProperty) ?? e;

                    // Is the 'command' not null and can it execute
                    if (cmd != null && cmd.CanExecute(commandParameter))
                        cmd.Execute(commandParameter);
                }
            }
        }
        #endregion


        #region Attached properties

        /// <summary>
        /// Provides the Command Dependency Property
        /// </summary>
        public static readonly DependencyProperty CommandProperty = 
            DependencyProperty.RegisterAttached($"Command", typeof(ICommand), typeof(SingleEventCommand));

        /// <summary>
        /// Provides the Event Dependency Property
        /// </summary>
        public static readonly DependencyProperty EventProperty =
            DependencyProperty.RegisterAttached($"Event", typeof(string), typeof(SingleEventCommand),
                new FrameworkPropertyMetadata(string.Empty, EventPropertyChanged));

        /// <summary>
        /// The command parameter dependency property
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached($"CommandParameter", typeof(object), typeof(SingleEventCommand), new UIPropertyMetadata(null));

        #endregion


        #region Getter and Setters for attached properties Command, CommnadParameter and Event

        /// <summary>
        /// Command has no change callback; only setting Event attaches a handler.
        /// </summary>
        public static ICommand? GetCommand(DependencyObject target) =>
            (ICommand)target.GetValue(CommandProperty);

        /// <summary>
        /// The command may be set before or after Event, since it is looked up each time the event
        /// fires.
        /// </summary>
        public static void SetCommand(DependencyObject target, ICommand? value) =>
            target.SetValue(CommandProperty, value);

        /// <summary>
        /// A null parameter means the event args are passed to the command instead.
        /// </summary>
        public static object? GetCommandParameter(DependencyObject target) =>
            target.GetValue(CommandParameterProperty);

        /// <summary>
        /// Setting the parameter to null switches the command back to receiving the event args.
        /// </summary>
        public static void SetCommandParameter(DependencyObject target, object? value) =>
            target.SetValue(CommandParameterProperty, value);

        /// <summary>
        /// Holds the name of a public instance event on the target's runtime type, matched by
        /// reflection.
        /// </summary>
        public static string? GetEvent(DependencyObject target) =>
            (string)target.GetValue(EventProperty);

        /// <summary>
        /// A null or empty name, or a name with no matching event, leaves any earlier handler
        /// attached.
        /// </summary>
        public static void SetEvent(DependencyObject target, string? value) =>
             target.SetValue(EventProperty, value);
        
        #endregion

        #region Register internal private delegate

        /// <summary>
        /// Private backing store for internal delegate
        /// </summary>
        internal static readonly DependencyProperty InternalEventHandlerProperty =
            DependencyProperty.RegisterAttached($"InternalEventHandler", typeof(Delegate), typeof(SingleEventCommand));

        /// <summary>
        /// Internal private getter and setter - not for public use
        /// </summary>
        internal static Delegate? GetInternalEventHandler(DependencyObject target) =>
            (Delegate)target.GetValue(InternalEventHandlerProperty);

        /// <summary>
        /// Internal private getter and setter - not for public use
        /// </summary>
        internal static void SetInternalEventHandler(DependencyObject target, Delegate? value) =>
            target.SetValue(InternalEventHandlerProperty, value);
        
        #endregion

        #region Business logic

        // This logic works when the event property is changed: we get the event info for the event, remove any existing handler and attach our dynamically created event handler
        private static void EventPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The new name selects the event to attach to; the old name selects the event the
            // existing handler is removed from.
            string eventName = (string)e.NewValue;
            string oldEventName = (string)e.OldValue;

            // Sanity Check
            if (d is null || string.IsNullOrEmpty(eventName))
                return;

            EventHooker eventHooker = new();
            // The event is looked up on the runtime type, so events declared only on derived
            // controls are found too.
            EventInfo? eventInfo = d.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public);

            // If object has no event named `eventName` then return now without handling the event
            if (eventInfo is null)
                return;

            // Remove existing event handler if 'internal event handler' property already has one registered
            Delegate? existingHandler = GetInternalEventHandler(d);
            // The handler is removed from the event it was attached to under the old name.
            if (existingHandler is not null && !string.IsNullOrEmpty(oldEventName))
                d.GetType().GetEvent(oldEventName, BindingFlags.Instance | BindingFlags.Public)?.RemoveEventHandler(d, existingHandler);

            // create a new event handler
            Delegate newHandler = eventHooker.GetNewEventHandlerToRunCommand(eventInfo);
            // The delegate is stored on the object so the next change of Event can detach exactly
            // this instance.
            SetInternalEventHandler(d, newHandler);
            // Each target gets its own EventHooker and delegate; the hooker holds no state, so the
            // delegate is needed only as a removal key.
            eventInfo.AddEventHandler(d, newHandler);
        } 
        #endregion
    }
}
