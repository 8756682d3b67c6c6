/*
 * Ties one NATS async subscription on a channel address to the registry of handlers for it.
 * Disposal tears both down together: the subscription is unsubscribed and disposed, then every
 * handler is removed.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Subscriptions;

using Logging;
using AsyncApi.Channel.Address;
using Microsoft.Extensions.Logging;
using NATS.Client;
using global::Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal sealed class NatsConnectionSubscription : IDisposable
{
	private bool isDisposed;

	private readonly ILogger<NatsConnectionSubscription> logger;

	private readonly ChannelAddress channelAddress;

	private readonly IAsyncSubscription asyncSubscription;

	public MessageHandlerRegistry HandlerRegistry { get; }

	public NatsConnectionSubscription(ILogger<NatsConnectionSubscription> logger, ChannelAddress channelAddress, IAsyncSubscription asyncSubscription, MessageHandlerRegistry handlerRegistry)
	{
		this.logger = logger;
		this.channelAddress = channelAddress;
		this.asyncSubscription = asyncSubscription;
		HandlerRegistry = handlerRegistry;
	}

	public void Dispose()
	{
		if (!isDisposed)
		{
			try
			{
				Unsubscribe();
				HandlerRegistry.RemoveAllHandlers();
			}
			finally
			{
				// Set in finally, so a throw during cleanup still marks the object disposed and
				// any later Dispose call does nothing.
				isDisposed = true;
			}
		}
	}

	private void Unsubscribe()
	{
		try
		{
			logger.LogDebug("Unsubscribing from {Address} ...", channelAddress);
			asyncSubscription.Unsubscribe();
			logger.LogDebug("Finished unsubscribing from {Address}.", channelAddress);
		}
		catch (NATSConnectionDrainingException exception)
		{
			logger.LogDebug(exception, "Failed unsubscribing from {Address}, connection in draining state.", channelAddress);
		}
		catch (NATSConnectionClosedException exception)
		{
			logger.LogDebug(exception, "Failed unsubscribing from {Address}, connection already closed.", channelAddress);
		}
		catch (Exception exception)
		{
			logger.LogWarning(EventIds.UnsubscribeFailed, exception, "Failed unsubscribing from address {Address}, unexpected exception.", channelAddress);
		}
		finally
		{
			// The subscription is disposed even when unsubscribing failed.
			asyncSubscription.Dispose();
		}
	}
}
