/*
 * Attempts to handle a DependencyObject and raises events for user interactions.
 */
using System.Windows;

namespace Telvonex.UI.Telemetry;

public interface ICustomUIComponentHandler
{
    event EventHandler<UserInteractionEventArgs>? InteractionTriggered;
    bool TryHandle(DependencyObject component);
}
