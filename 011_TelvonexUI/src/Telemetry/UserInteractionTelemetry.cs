/*
 * Attached properties mark WPF elements for user-interaction telemetry and carry their telemetry
 * name, parent, value and related flags. Changing EnableTelemetry or TelemetryName offers the
 * element first to an optional ExternalHandler and then to the InternalHandler created in the
 * static constructor, and a trace is logged when neither accepts it. The Command property wraps an
 * InputBinding's command through InternalHandler, and the Send methods forward dialog and hotkey
 * telemetry to it.
 */
using System;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Telemetry.Private;

namespace Telvonex.UI.Telemetry;

public static class UserInteractionTelemetry
{
    #region Dependency Properties
    /// <summary>
    /// Only this property and TelemetryName run HandleComponent on change, including a change back
    /// to false, so an element that sets both may be offered to the handlers twice.
    /// </summary>
    public static readonly DependencyProperty EnableTelemetryProperty
        = DependencyProperty.RegisterAttached("EnableTelemetry", typeof(bool), typeof(UserInteractionTelemetry),
            new UIPropertyMetadata(false, HandleComponent));

    public static readonly DependencyProperty TelemetryNameProperty
        = DependencyProperty.RegisterAttached("TelemetryName", typeof(string), typeof(UserInteractionTelemetry),
            new UIPropertyMetadata(string.Empty, HandleComponent));

    public static readonly DependencyProperty TelemetryParentProperty
        = DependencyProperty.RegisterAttached("TelemetryParent", typeof(DependencyObject), typeof(UserInteractionTelemetry),
            new UIPropertyMetadata(null));

    public static readonly DependencyProperty TelemetryValueProperty
        = DependencyProperty.RegisterAttached("TelemetryValue", typeof(string), typeof(UserInteractionTelemetry),
            new UIPropertyMetadata(null));

    public static readonly DependencyProperty TelemetryParentBlockerProperty
        = DependencyProperty.RegisterAttached("TelemetryParentBlocker", typeof(bool), typeof(UserInteractionTelemetry),
            new UIPropertyMetadata(false));

    public static readonly DependencyProperty IgnoreMultipleConcurrentSelects =
        DependencyProperty.RegisterAttached(nameof(IgnoreMultipleConcurrentSelects), typeof(bool), typeof(UserInteractionTelemetry), new UIPropertyMetadata(false));
    
    public static readonly DependencyProperty CommandProperty
        = DependencyProperty.RegisterAttached("Command", typeof(System.Windows.Input.ICommand),
        typeof(UserInteractionTelemetry), new UIPropertyMetadata(null, new PropertyChangedCallback(CommandPropertyChangedCallback)));
    #endregion

    #region Event Handlers
    /// <summary>
    /// A subscriber is attached to ExternalHandler only if ExternalHandler is already set when it
    /// subscribes, so ExternalHandler must be assigned first for its events to reach that
    /// subscriber; removal mirrors this.
    /// </summary>
    public static event EventHandler<UserInteractionEventArgs> InteractionTriggered
    {
        add {
            InternalHandler.InteractionTriggered += value;
            if (ExternalHandler is not (null))
                ExternalHandler.InteractionTriggered += value;
        }
        remove {
            InternalHandler.InteractionTriggered -= value;
            if (ExternalHandler is not (null))
                ExternalHandler.InteractionTriggered -= value;
        }
    }
    #endregion

    /// <summary>
    /// Both lists are passed to TelemetryParentHelper in the static constructor, and ListBox
    /// appears in both.
    /// </summary>
    private static readonly Type[] ExplicitTypes =
    [
        typeof(System.Windows.Controls.ContextMenu),
        typeof(System.Windows.Controls.Expander),
        typeof(System.Windows.Controls.ListBox),
        typeof(System.Windows.Controls.ListBoxItem),
        typeof(System.Windows.Controls.Primitives.Popup),
        typeof(System.Windows.Controls.TabItem),
        typeof(System.Windows.Controls.TextBox),
        typeof(System.Windows.Controls.TreeView),
    ];

    private static readonly Type[] IgnoredParentTypes =
    [
        typeof(System.Windows.Controls.ListBox),
    ];

    /// <summary>
    /// Optional and replaceable at any time; when set, it is asked first in HandleComponent.
    /// </summary>
    public static ICustomUIComponentHandler? ExternalHandler { get; set; }
    public static ICustomUIComponentHandler InternalHandler { get; private set; }

    /// <summary>
    /// Static field initializers run before this body, so both type arrays exist when they are
    /// handed over. Any access to this type's members runs this constructor first, so
    /// InternalHandler is set before HandleComponent can fire.
    /// </summary>
    static UserInteractionTelemetry()
    {
        InternalHandler = new InternalHandler();

        TelemetryParentHelper.AddExplicitTypes(ExplicitTypes);
        TelemetryParentHelper.AddIgnoredParentTypes(IgnoredParentTypes);
    }

    /// <summary>
    /// The string is parsed with bool.Parse, so only "True" or "False" in any letter case is
    /// accepted and other text throws; a null element is ignored.
    /// </summary>
    public static void SetEnableTelemetry(this DependencyObject element, string value)
    {
        element?.SetValue(EnableTelemetryProperty, bool.Parse(value));
    }

    public static bool GetEnableTelemetry(this DependencyObject element)
    {
        // A null element reads as false instead of throwing.
        return element != null && (bool)element.GetValue(EnableTelemetryProperty);
    }

    public static void SetTelemetryName(this DependencyObject element, string value)
    {
        element?.SetValue(TelemetryNameProperty, value);
    }

    public static string GetTelemetryName(this DependencyObject element)
    {
        // Returns null for a null element, while an element with no value set yields the
        // registered default.
        return (string)element?.GetValue(TelemetryNameProperty);
    }

    public static bool HasTelemetryName(this DependencyObject element)
    {
        // True only when the name has non-whitespace text, so the registered default counts as no
        // name.
        return !string.IsNullOrWhiteSpace(element is not null ? element.GetTelemetryName() : null);
    }

    public static void SetTelemetryParent(this DependencyObject element, DependencyObject value)
    {
        element?.SetValue(TelemetryParentProperty, value);
    }

    public static DependencyObject GetTelemetryParent(this DependencyObject element)
    {
        return (DependencyObject)element?.GetValue(TelemetryParentProperty);
    }

    public static void SetTelemetryValue(this DependencyObject element, string value)
    {
        element?.SetValue(TelemetryValueProperty, value);
    }

    public static string GetTelemetryValue(this DependencyObject element)
    {
        return (string)element?.GetValue(TelemetryValueProperty);
    }

    public static void SetTelemetryParentBlocker(this DependencyObject element, string value)
    {
        element?.SetValue(TelemetryParentBlockerProperty, bool.Parse(value));
    }

    public static bool GetTelemetryParentBlocker(this DependencyObject element)
    {
        return element != null && (bool)element.GetValue(TelemetryParentBlockerProperty);
    }
    public static void SetIgnoreMultipleConcurrentSelects(this DependencyObject element, string value)
    {
        element?.SetValue(IgnoreMultipleConcurrentSelects, bool.Parse(value));
    }

    public static bool GetIgnoreMultipleConcurrentSelects(this DependencyObject element)
    {
        return element != null && (bool)element.GetValue(IgnoreMultipleConcurrentSelects);
    }
    
    public static void SetCommand(this DependencyObject element, System.Windows.Input.ICommand value)
    {
        element?.SetValue(CommandProperty, value);
    }

    public static System.Windows.Input.ICommand GetCommand(this DependencyObject element)
    {
        return (System.Windows.Input.ICommand)element?.GetValue(CommandProperty);
    }

    /// <summary>
    /// The Send methods reach InternalHandler only through its concrete type and do nothing if it
    /// is another implementation.
    /// </summary>
    public static void SendProgressTelemetry(string dialogTelemetryName)
    {
        (InternalHandler as InternalHandler)?.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
    }

    public static void SendViewTelemetry(MessageBoxResult result, string dialogTelemetryName)
    {
        (InternalHandler as InternalHandler)?.SendViewServiceResultTelemetry(result, dialogTelemetryName);
    }

    public static void SendHotkeyTelemetry(string name, bool triggered, string tabName, string inputType)
    {
        (InternalHandler as InternalHandler)?.SendHotkeyTelemetry(name, triggered, tabName, inputType);
    }

    /// <summary>
    /// Only InputBinding targets are rewired. The command stored in the attached property is kept,
    /// and the binding's own Command is replaced by the wrapper that MakeCommand builds around it,
    /// or cleared when the attached value is null.
    /// </summary>
    private static void CommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not System.Windows.Input.InputBinding inputBinding)
            return;

        var command = d.GetCommand();

        inputBinding.Command = command is null ? null : (InternalHandler as InternalHandler)?.MakeCommand(inputBinding, command);
    }

    #region Private Member Area

    /// <summary>
    /// ExternalHandler is tried first, and if it accepts, InternalHandler never sees the element.
    /// Otherwise InternalHandler is tried, and a trace message is logged when both decline.
    /// </summary>
    private static void HandleComponent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (ExternalHandler?.TryHandle(dependencyObject) ?? false)
            return;

        if (InternalHandler!.TryHandle(dependencyObject))
            return;

        "Unable to register {0} for user interaction telemetry"
            .Trace(dependencyObject?.ToString() ?? "Unknown object");
    }
    #endregion
}
