/*
 * Processes raw received bytes into a Task-typed result, reports errors, and exposes its handled
 * type.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal interface INatsSubscriptionMessageHandler<out TResult> where TResult : Task
{
    TResult HandleReceivedBytesAsync(byte[] receivedBytes, CancellationToken ct);
    void HandleError(Exception exception);
    Type GetHandledType();
}
