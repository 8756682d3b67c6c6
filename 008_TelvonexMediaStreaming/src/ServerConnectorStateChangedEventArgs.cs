/*
 * Carries the state a server connector reports through its StateChanged event.
 */
namespace Telvonex.MediaStreaming;

public class ServerConnectorStateChangedEventArgs : EventArgs
{
    public ServerConnectorStateChangedEventArgs(ServerConnectorState state)
    {
        State = state;
    }

    public ServerConnectorState State { get; }
}
