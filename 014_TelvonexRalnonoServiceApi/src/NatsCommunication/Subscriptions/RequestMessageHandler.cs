/*
 * Adapter for request messages. Received bytes go to a delegate that returns the reply bytes, and
 * errors go to a separate delegate. Both the request type and the reply type are kept.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal class RequestMessageHandler : IRequestMessageHandler, INatsSubscriptionMessageHandler<Task<byte[]>>
{
    private readonly Type requestType;
    private readonly Type replyType;
    private readonly Func<byte[], CancellationToken, Task<byte[]>> requestHandlerFunc;
    private readonly Action<Exception> errorHandlerAction;

    public RequestMessageHandler(Type requestType, Type replyType, Func<byte[], CancellationToken, Task<byte[]>> requestHandlerFunc, Action<Exception> errorHandlerAction)
    {
        this.requestType = requestType;
        this.replyType = replyType;
        this.requestHandlerFunc = requestHandlerFunc;
        this.errorHandlerAction = errorHandlerAction;
    }

    public async Task<byte[]> HandleReceivedBytesAsync(byte[] receivedBytes, CancellationToken ct)
    {
        // The delegate's exceptions propagate to the caller unchanged; the returned bytes are
        // passed on as given.
        return await requestHandlerFunc(receivedBytes, ct);
    }

    public void HandleError(Exception exception)
    {
        errorHandlerAction(exception);
    }

    public Type GetHandledType()
    {
        // This returns the request type, not the reply type; the reply type is available only
        // through GetReplyType.
        return requestType;
    }

    public Type GetReplyType()
    {
        return replyType;
    }
}
