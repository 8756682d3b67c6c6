namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Marks an interface as a channel. A channel interface carries a [ChannelAddress] and derives
/// from <see cref="IPublishSubscribeChannel{TMessage}"/> or <see cref="IRequestReplyChannel{TRequest,TReply}"/>.
/// </summary>
public interface IChannel
{
}
