/*
 * Adapter for one-way messages. It forwards received bytes and errors to delegates supplied at
 * construction and reports the message type it was registered for. Handling produces no reply,
 * only a completed task.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal class PublishMessageHandler : IPublishMessageHandler, INatsSubscriptionMessageHandler<Task>
{
    private readonly Type messageType;
    private readonly Func<byte[], CancellationToken, Task> messageHandlerFunc;
    private readonly Action<Exception> errorHandlerAction;

    public PublishMessageHandler(Type messageType, Func<byte[], CancellationToken, Task> messageHandlerFunc, Action<Exception> errorHandlerAction)
    {
        this.messageType = messageType;
        this.messageHandlerFunc = messageHandlerFunc;
        this.errorHandlerAction = errorHandlerAction;
    }

    public async Task HandleReceivedBytesAsync(byte[] receivedBytes, CancellationToken ct)
    {
        // The delegate's exceptions are not caught here. They reach the caller, for example
        // TryHandleMessageAsync, which logs them.
        await messageHandlerFunc(receivedBytes, ct);
    }

    public void HandleError(Exception exception)
    {
        errorHandlerAction(exception);
    }

    public Type GetHandledType()
    {
        return messageType;
    }
}
