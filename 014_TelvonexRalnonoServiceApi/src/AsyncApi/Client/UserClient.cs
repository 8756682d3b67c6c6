/*
 * Gives channel users publishers, requesters and subscribers for a channel interface type, in the
 * same order as the owner client: a disposal check, then the cached channel validation, then
 * creation. Publishers and requesters are built as new proxies on every call, and subscribers are
 * shared per channel type through the base class cache.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.PublisherAndRequester;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
internal sealed class UserClient : ClientBase, IUserClient
{
    public UserClient(ApplicationInstanceId applicationInstanceId,
        IResiliencePipelineFactory resiliencePipelineFactory,
        ILoggerFactory loggerFactory,
        Func<ApplicationInstanceId, IResiliencePipelineFactory, IConnectionProvider> connectionProviderFunc,
        IObjectByteConverter objectByteConverter,
        IMessageTypeAttributeService messageTypeAttributeService,
        IChannelValidator channelValidator,
        IMessagePayloadValidator messagePayloadValidator)
        : base(applicationInstanceId, resiliencePipelineFactory, loggerFactory, connectionProviderFunc, objectByteConverter, messageTypeAttributeService, channelValidator, messagePayloadValidator) { }

    /// <summary>
    /// Reachable only through an IUserClient reference, as an explicit interface member.
    /// </summary>
    IPublisher<TChannel, TMessage> IUserClient.GetPublisher<TChannel, TMessage>()
    {
        ThrowIfDisposed();

        ChannelValidator.ValidateChannel(typeof(TChannel));
        return PublishChannelProxy<TChannel, TMessage>.CreateProxy(
            LoggerFactory,
            ConnectionProvider,
            ObjectByteConverter,
            MessagePayloadValidator);
    }

    IRequester<TChannel, TRequest, TReply> IUserClient.GetRequester<TChannel, TRequest, TReply>()
    {
        ThrowIfDisposed();

        // Throws NotSupportedException with the cached problem text before any requester is built.
        ChannelValidator.ValidateChannel(typeof(TChannel));
        return RequestReplyChannelProxy<TChannel, TRequest, TReply>.CreateProxy(
            LoggerFactory,
            ConnectionProvider,
            ObjectByteConverter,
            MessagePayloadValidator);
    }

    ISubscriber<TChannel> IUserClient.GetSubscriber<TChannel>()
    {
        ThrowIfDisposed();

        ChannelValidator.ValidateChannel(typeof(TChannel));
        // The same channel type yields the same subscriber for this client; another client has its
        // own cache.
        return GetSubscriberInternal<TChannel>();
    }
}
