namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Marks a channel on which the owner side publishes or requests and the user side subscribes.
/// </summary>
public interface IOwnerToUserDirection
{
}
