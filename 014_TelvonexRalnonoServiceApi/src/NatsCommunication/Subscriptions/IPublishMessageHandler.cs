namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

/// <summary>
/// Handles the bytes of a published message; it returns no reply.
/// </summary>
internal interface IPublishMessageHandler : INatsSubscriptionMessageHandler<Task>
{
}
