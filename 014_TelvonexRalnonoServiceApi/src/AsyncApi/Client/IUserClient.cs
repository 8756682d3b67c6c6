/*
 * User-side client. Publishers and requesters exist only for channels marked
 * IUserToOwnerDirection, and subscribers only for IOwnerToUserDirection channels, so the generic
 * constraints reject a channel used in the wrong direction at compile time. Message types must be
 * classes with parameterless constructors.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.PublisherAndRequester;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public interface IUserClient : IClient
{
    public IPublisher<TChannel, TMessage> GetPublisher<TChannel, TMessage>()
        where TChannel : IPublishSubscribeChannel<TMessage>, IUserToOwnerDirection
        where TMessage : class, new();

    public IRequester<TChannel, TRequest, TReply> GetRequester<TChannel, TRequest, TReply>()
        where TChannel : IRequestReplyChannel<TRequest, TReply>, IUserToOwnerDirection
        where TRequest : class, new()
        where TReply : class, new();

    public ISubscriber<TChannel> GetSubscriber<TChannel>()
        where TChannel : IOwnerToUserDirection, IChannel;
}
