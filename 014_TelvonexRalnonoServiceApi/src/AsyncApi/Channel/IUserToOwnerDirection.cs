namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Marks a channel on which the user side publishes or requests and the owner side subscribes.
/// </summary>
public interface IUserToOwnerDirection
{
}
