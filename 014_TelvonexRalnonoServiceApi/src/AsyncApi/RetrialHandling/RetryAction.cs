/*
 * Lists three actions: creating a connection, sending a message and creating a subscription.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;

public enum RetryAction
{
    CreateConnection,
    SendMessage,
    CreateSubscription
}
