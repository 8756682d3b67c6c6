/*
 * Immutable wrapper that pairs one streamed value with a flag marking the final event.
 */
namespace Telvonex.Remoting.Server.Private.RemoteResults;

internal class RemoteResultEvent<T>
{
    public RemoteResultEvent(T @event, bool isLastEvent)
    {
        Event = @event;
        IsLastEvent = isLastEvent;
    }

    public T Event { get; }
    public bool IsLastEvent { get; }
}
