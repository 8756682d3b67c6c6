/*
 * Sends a request on a request-reply channel type and asynchronously returns the typed reply; the
 * cancellation token is optional.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.PublisherAndRequester;

public interface IRequester<TChannel, in TRequest, TReply>
    where TChannel : IRequestReplyChannel<TRequest, TReply>
    where TRequest : class, new()
    where TReply : class, new()
{
    Task<TReply> RequestAsync(TRequest request, CancellationToken ct = default);
}
