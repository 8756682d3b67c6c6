/*
 * Thread-safe store that maps message id, version and request-reply kind to one subscription
 * handler. Every read and write takes the same lock, so callers on different threads can register,
 * look up and remove handlers concurrently. Adding infers the request-reply kind from the
 * handler's type, while lookups and removals need the caller to pass that kind explicitly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal class MessageHandlerRegistry
{
    private readonly object messageHandlersLock = new();
    private readonly IDictionary<MessageHandlerRegistrationKey, INatsSubscriptionMessageHandler<Task>> messageHandlers =
        new Dictionary<MessageHandlerRegistrationKey, INatsSubscriptionMessageHandler<Task>>();

    public bool HasRegisteredHandlers()
    {
        lock (messageHandlersLock)
        {
            return messageHandlers.Count > 0;
        }
    }

    public bool TryAddHandler(MessageId messageId, SemVer messageVersion,
        INatsSubscriptionMessageHandler<Task> handler)
    {
        // A handler that implements IRequestMessageHandler is filed under the request-reply kind,
        // so it is found only when lookups pass true.
        var key = new MessageHandlerRegistrationKey(messageId, messageVersion, handler is IRequestMessageHandler);

        lock (messageHandlersLock)
        {
            // Duplicates are refused rather than overwritten, so the first handler registered for
            // a key stays in place.
            if (messageHandlers.ContainsKey(key))
            {
                return false;
            }

            messageHandlers.Add(key, handler);
            return true;
        }
    }

    public bool TryGetHandler(MessageId messageId, SemVer messageVersion, bool isRequestReply,
        out INatsSubscriptionMessageHandler<Task> natsSubscriptionMessageHandler)
    {
        var key = new MessageHandlerRegistrationKey(messageId, messageVersion, isRequestReply);

        lock (messageHandlersLock)
        {
            return messageHandlers.TryGetValue(key, out natsSubscriptionMessageHandler);
        }
    }

    public bool TryGetSingleHandler(
        out INatsSubscriptionMessageHandler<Task> natsSubscriptionMessageHandler)
    {
        lock (messageHandlersLock)
        {
            // Succeeds only when exactly one handler is registered, whatever its key. Zero or
            // several handlers return false with a null handler.
            if (messageHandlers.Count != 1)
            {
                natsSubscriptionMessageHandler = null;
                return false;
            }

            // With exactly one entry, First cannot throw and always returns that sole handler.
            natsSubscriptionMessageHandler = messageHandlers.Values.First();
            return true;
        }
    }

    public bool TryRemoveHandler(MessageId messageId, SemVer messageVersion, bool isRequestReply)
    {
        var key = new MessageHandlerRegistrationKey(messageId, messageVersion, isRequestReply);

        lock (messageHandlersLock)
        {
            return messageHandlers.Remove(key);
        }
    }

    public void RemoveAllHandlers()
    {
        lock (messageHandlersLock)
        {
            messageHandlers.Clear();
        }
    }
}
