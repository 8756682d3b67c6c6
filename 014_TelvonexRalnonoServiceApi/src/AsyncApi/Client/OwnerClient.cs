/*
 * Gives channel owners publishers, requesters and subscribers for a channel interface type. Each
 * getter first refuses work after disposal, then validates the channel type; the verdict is
 * cached, and unsupported types throw NotSupportedException. Publishers and requesters are new
 * proxies on each call over the shared connection provider, while subscribers come from the
 * per-channel cache in the base class.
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
internal sealed class OwnerClient : ClientBase, IOwnerClient
{
    public OwnerClient(ApplicationInstanceId applicationInstanceId,
        IResiliencePipelineFactory resiliencePipelineFactory,
        ILoggerFactory loggerFactory,
        Func<ApplicationInstanceId, IResiliencePipelineFactory, IConnectionProvider> connectionProviderFactory,
        IObjectByteConverter objectByteConverter,
        IMessageTypeAttributeService messageTypeAttributeService,
        IChannelValidator channelValidator,
        IMessagePayloadValidator messagePayloadValidator)
        : base(applicationInstanceId, resiliencePipelineFactory, loggerFactory, connectionProviderFactory, objectByteConverter, messageTypeAttributeService, channelValidator, messagePayloadValidator) { }

    /// <summary>
    /// An explicit interface member, so these getters are reachable only through an IOwnerClient
    /// reference.
    /// </summary>
    IPublisher<TChannel, TRequest> IOwnerClient.GetPublisher<TChannel, TRequest>()
    {
        ThrowIfDisposed();

        // Validation runs before the proxy exists, so an unsupported channel type never yields a
        // publisher.
        ChannelValidator.ValidateChannel(typeof(TChannel));
        return PublishChannelProxy<TChannel, TRequest>.CreateProxy(
            LoggerFactory,
            ConnectionProvider,
            ObjectByteConverter,
            MessagePayloadValidator);
    }

    IRequester<TChannel, TRequest, TReply> IOwnerClient.GetRequester<TChannel, TRequest, TReply>()
    {
        ThrowIfDisposed();

        ChannelValidator.ValidateChannel(typeof(TChannel));
        return RequestReplyChannelProxy<TChannel, TRequest, TReply>.CreateProxy(
            LoggerFactory,
            ConnectionProvider,
            ObjectByteConverter,
            MessagePayloadValidator);
    }

    ISubscriber<TChannel> IOwnerClient.GetSubscriber<TChannel>()
    {
        ThrowIfDisposed();

        ChannelValidator.ValidateChannel(typeof(TChannel));
        // Repeated calls for the same TChannel return the same subscriber instance.
        return GetSubscriberInternal<TChannel>();
    }
}
