namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

/// <summary>
/// Handles the bytes of a request; the bytes it returns are the reply payload.
/// </summary>
internal interface IRequestMessageHandler : INatsSubscriptionMessageHandler<Task<byte[]>>
{
}
