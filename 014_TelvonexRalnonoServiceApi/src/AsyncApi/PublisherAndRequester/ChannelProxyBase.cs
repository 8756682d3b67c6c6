/*
 * Base class for DispatchProxy-generated clients of a channel interface. DispatchProxy builds the
 * instance through the parameterless constructor, which resolves the channel address from
 * TChannel. The logger, connection provider, converter and validator arrive later through
 * Initialize, and derived proxies call ThrowIfNotInitialized before using them.
 * ValidateMessagePayload turns a rejected payload into an InvalidMessagePayloadException that
 * carries the validation results.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.PublisherAndRequester;

public abstract class ChannelProxyBase<TChannel> : DispatchProxy where TChannel : IChannel
{
    private protected ChannelAddress ChannelAddress { get; }
    /// <summary>
    /// The null! values are placeholders until Initialize runs; reading them earlier yields null.
    /// </summary>
    private protected ILogger Logger { get; private set; } = null!;
    private protected IObjectByteConverter ObjectByteConverter { get; private set; } = null!;
    private protected IConnectionProvider ConnectionProvider { get; private set; } = null!;
    private protected IMessagePayloadValidator MessagePayloadValidator { get; private set; } = null!;

    private bool isInitialized;

    protected ChannelProxyBase()
    {
        ChannelAddress = ChannelAddressUtils.GetAddress<TChannel>();
    }

    private protected void ThrowIfNotInitialized()
    {
        if (!isInitialized)
            throw new InvalidOperationException("Proxy is not initialized: " + ToString() + ".");
    }

    private protected void Initialize(ILoggerFactory loggerFactory, IConnectionProvider connectionProvider, IObjectByteConverter objectByteConverter, IMessagePayloadValidator messagePayloadValidator)
    {
        // The logger category is the channel interface, not the proxy class.
        Logger = loggerFactory.CreateLogger<TChannel>();
        ConnectionProvider = connectionProvider;
        ObjectByteConverter = objectByteConverter;
        MessagePayloadValidator = messagePayloadValidator;

        // The flag is set only after every dependency is assigned, so a passing
        // ThrowIfNotInitialized implies they are all present.
        isInitialized = true;
    }

    public override string ToString()
    {
        return $"[{ChannelTypeHelper.GetDisplayStringForChannelType<TChannel>()} (Address: {ChannelAddress})";
    }

    protected void ValidateMessagePayload<TMessage>(TMessage messagePayload) where TMessage : class, new()
    {
        var valid = MessagePayloadValidator.Validate(messagePayload, out var validationResults);

        if (!valid)
            throw new InvalidMessagePayloadException(validationResults);
    }
}
