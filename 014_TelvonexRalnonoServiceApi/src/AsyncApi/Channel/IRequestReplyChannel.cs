namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// A channel on which a request of type TRequest is answered with a reply of type TReply.
/// </summary>
public interface IRequestReplyChannel<TRequest, TReply> : IChannel
{
}
