/*
 * Holds what both client kinds share: the application instance id, the injected converters and
 * validators, one connection provider built from the factory function during construction, and a
 * cache of subscribers keyed by channel type. Derived clients call ThrowIfDisposed and then hand
 * out objects built on these members; disposal closes the connection provider once.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Subscription;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

internal abstract class ClientBase : IClient
{
    /// <summary>
    /// One subscriber per channel type per client, stored as object because the type argument
    /// varies; GetSubscriberInternal casts it back.
    /// </summary>
    private readonly ConcurrentDictionary<Type, object> subscribers = [];
    private readonly IMessageTypeAttributeService messageTypeAttributeService;

    private bool disposed;
    private readonly ILogger logger;

    protected ClientBase(ApplicationInstanceId applicationInstanceId,
        IResiliencePipelineFactory resiliencePipelineFactory,
        ILoggerFactory loggerFactory,
        Func<ApplicationInstanceId, IResiliencePipelineFactory, IConnectionProvider> connectionProviderFunc,
        IObjectByteConverter objectByteConverter,
        IMessageTypeAttributeService messageTypeAttributeService,
        IChannelValidator channelValidator,
        IMessagePayloadValidator messagePayloadValidator)
    {
        ApplicationInstanceId = applicationInstanceId;
        LoggerFactory = loggerFactory;
        logger = loggerFactory.CreateLogger(GetType());
        ObjectByteConverter = objectByteConverter;
        this.messageTypeAttributeService = messageTypeAttributeService;
        ChannelValidator = channelValidator;
        MessagePayloadValidator = messagePayloadValidator;

        // The provider is bound to this client's id, and every publisher, requester and subscriber
        // this client creates receives this same provider.
        ConnectionProvider = connectionProviderFunc(applicationInstanceId, resiliencePipelineFactory);
        logger.LogDebug("Created client with id '{Id}'", applicationInstanceId);
    }

    private protected IChannelValidator ChannelValidator { get; private set; }
    private protected IMessagePayloadValidator MessagePayloadValidator { get; private set; }

    private protected ILoggerFactory LoggerFactory { get; }

    private protected IObjectByteConverter ObjectByteConverter { get; }

    private protected IConnectionProvider ConnectionProvider { get; }
    public ApplicationInstanceId ApplicationInstanceId { get; }

    protected ISubscriber<TChannel> GetSubscriberInternal<TChannel>() where TChannel : IChannel
    {
        // GetOrAdd returns the existing subscriber on repeated calls with the same TChannel; the
        // cast holds because the key typeof(TChannel) is only ever paired with a
        // Subscriber<TChannel>.
        return (ISubscriber<TChannel>)subscribers.GetOrAdd(typeof(TChannel),
            _ => new Subscriber<TChannel>(LoggerFactory,
                ConnectionProvider,
                ObjectByteConverter,
                messageTypeAttributeService,
                MessagePayloadValidator));
    }

    public async ValueTask DisposeAsync()
    {
        await DisposeCoreAsync();
    }

    protected virtual async ValueTask DisposeCoreAsync()
    {
        if (disposed)
        {
            return;
        }

        // disposed is set in finally, so a failed provider disposal still marks the client
        // disposed, and a second call returns without retrying.
        try
        {
            await ConnectionProvider.DisposeAsync();
            logger.LogDebug("Client with id {Id} is disposed.", ApplicationInstanceId);
        }
        finally
        {
            disposed = true;
        }
    }

    protected void ThrowIfDisposed()
    {
        // Derived getters call this first, so nothing new is handed out after disposal.
        if (disposed)
        {
            throw new ObjectDisposedException(GetType().Name, $"Object is disposed and has a client id '{ApplicationInstanceId}'.");
        }
    }
}
