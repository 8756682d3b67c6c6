/*
 * Answers requests on a request-reply channel: HandleRequestAsync returns the typed reply, and the
 * inherited OnSubscriptionError receives failures.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public interface IRequestHandler<TChannel, in TRequest, TReply> : INotifySubscriptionError<TChannel>
    where TChannel : IRequestReplyChannel<TRequest, TReply>
    where TRequest : class, new()
    where TReply : class, new()
{
    Task<TReply> HandleRequestAsync(TRequest request, CancellationToken ct);
}
