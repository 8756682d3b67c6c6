/*
 * Owns one NATS subscription on one channel address and feeds its messages to the message handler
 * service along with this subscription's handler registry. Reading starts in the constructor as a
 * background task, and messages are handled one at a time. A failing handler is logged and
 * skipped; only cancellation through the token stops the loop. When the message stream completes,
 * the end reason is fetched from the info provider and logged, as a warning if an exception ended
 * it. Disposal disposes the subscription, waits for the read loop, then clears the registry, and
 * repeated calls do nothing.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.Logging;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal sealed class NatsConnectionSubscription : IAsyncDisposable
{
    /// <summary>
    /// This is set in a finally block, so even if clearing the handlers throws, later DisposeAsync
    /// calls return immediately.
    /// </summary>
    private bool isDisposed;

    private readonly ILogger<NatsConnectionSubscription> logger;
    private readonly ChannelAddress channelAddress;
    private readonly ApplicationInstanceId applicationInstanceId;
    private readonly INatsSub<byte[]> natsSubscription;
    private readonly IMessageHandlerService messageHandlerService;
    private readonly INatsSubscriptionInfoProvider subscriptionInfoProvider;

    /// <summary>
    /// This holds the read loop started in the constructor. UnsubscribeAsync awaits it so disposal
    /// does not finish while a message is still being handled.
    /// </summary>
    private Task readMessagesTask;

    public MessageHandlerRegistry HandlerRegistry { get; }

    public NatsConnectionSubscription(ILogger<NatsConnectionSubscription> logger, ChannelAddress channelAddress,
        INatsSub<byte[]> natsSubscription, MessageHandlerRegistry handlerRegistry,
        ApplicationInstanceId applicationInstanceId, IMessageHandlerService messageHandlerService,
        INatsSubscriptionInfoProvider subscriptionInfoProvider, CancellationToken ct)
    {
        this.logger = logger;
        this.channelAddress = channelAddress;
        this.natsSubscription = natsSubscription;
        HandlerRegistry = handlerRegistry;
        this.messageHandlerService = messageHandlerService;
        this.applicationInstanceId = applicationInstanceId;
        this.subscriptionInfoProvider = subscriptionInfoProvider;

        // The loop is started without awaiting and runs on the caller's token. ReadMessagesAsync
        // catches its own exceptions, so the stored task is later awaited only to wait for
        // completion.
        readMessagesTask = ReadMessagesAsync(this.natsSubscription, ct);
    }

    public async ValueTask DisposeAsync()
    {
        if (isDisposed)
        {
            return;
        }

        try
        {
            // Unsubscribing, which includes waiting for the read loop, comes before removing
            // handlers, so no message still in progress sees an emptied registry.
            await UnsubscribeAsync();
            HandlerRegistry.RemoveAllHandlers();
        }
        finally
        {
            isDisposed = true;
        }
    }

    private async Task UnsubscribeAsync()
    {
        try
        {
            logger.LogDebug("Unsubscribing from {Address} ...", channelAddress);

            // The subscription is disposed first and the read loop awaited second, so the loop's
            // message stream can end before it is waited on.
            await natsSubscription.DisposeAsync();

            await readMessagesTask;

            logger.LogDebug("Finished unsubscribing from {Address}.", channelAddress);
        }
        catch (NatsSubException ex)
        {
            // Failures here are only logged and not rethrown, so DisposeAsync still goes on to
            // clear the handlers.
            logger.LogWarning(
                EventIds.UnsubscribeFailed,
                ex,
                "Failed unsubscribing from address {Address}, subscription exception message: {Message}.",
                channelAddress,
                ex.Message
            );
        }
        catch (Exception ex)
        {
            logger.LogWarning(
                EventIds.UnsubscribeFailed,
                ex,
                "Failed unsubscribing from address {Address}, unexpected exception.",
                channelAddress
            );
        }
    }

    private async Task ReadMessagesAsync(INatsSub<byte[]> natsSub, CancellationToken ct)
    {
        try
        {
            // When the token is cancelled, ReadAllAsync throws OperationCanceledException. The
            // catch below logs it at debug level and the loop ends without an end-reason log.
            await foreach (var receivedMessage in natsSub.Msgs.ReadAllAsync(ct))
            {
                // Each message is awaited before the next is read, so handling is sequential and a
                // slow handler delays later messages.
                await TryHandleMessageAsync(receivedMessage, ct);
            }

            // This is reached only when the message stream completes normally, not on cancellation
            // or an unexpected exception.
            var result = subscriptionInfoProvider.GetSubscriptionEndResult(natsSub);

            if (result.EndReason == NatsSubEndReason.Exception)
            {
                logger.LogWarning(
                    result.Exception,
                    "Stopped receiving messages for Nats client with id '{Id}' for address {Address} with reason {Reason}.",
                    applicationInstanceId,
                    channelAddress,
                    result.EndReason
                );
            }
            else
            {
                logger.LogDebug(
                    "Stopped receiving messages for Nats client with id '{Id}' for address {Address} with reason {Reason}.",
                    applicationInstanceId,
                    channelAddress,
                    result.EndReason
                );
            }
        }
        catch (OperationCanceledException ex)
        {
            logger.LogDebug(
                ex,
                "Canceled receiving messages for Nats client with id '{Id}' for address {Address}.",
                applicationInstanceId,
                channelAddress
            );
        }
        catch (Exception ex)
        {
            logger.LogError(
                EventIds.SubscriptionMessageHandlingFailed,
                ex,
                "Failed receiving messages for Nats client with id '{Id}' for address {Address} with unexpected exception.",
                applicationInstanceId,
                channelAddress
            );
        }
    }

    // Necessary to have a method for Unit test substitution
    internal async Task TryHandleMessageAsync(NatsMsg<byte[]> receivedMessage, CancellationToken ct)
    {
        try
        {
            // All handling for one message goes through the service with this subscription's
            // address, instance id and registry.
            await messageHandlerService.HandleMessageAsync(applicationInstanceId, channelAddress,
                receivedMessage, HandlerRegistry, ct);
        }
        catch (OperationCanceledException ex) when (ct.IsCancellationRequested)
        {
            logger.LogDebug(
                ex,
                "Canceled handling a message for Nats client with id '{Id}' for address {Address}.",
                applicationInstanceId,
                channelAddress
            );
            // The rethrow happens only when this loop's token is cancelled, which ends the read
            // loop. An OperationCanceledException with the token not cancelled falls to the
            // general catch instead, and reading continues.
            throw;
        }
        catch (Exception ex)
        {
            // Any other handler failure is logged and swallowed, so one bad message never stops
            // the subscription.
            logger.LogWarning(
                EventIds.SubscriptionMessageHandlingFailed,
                ex,
                "Failed handling a message for Nats client with id '{Id}' for address {Address}.",
                applicationInstanceId,
                channelAddress
            );
        }
    }
}
