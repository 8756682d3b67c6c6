/*
 * Async API exception for subscription failures; ExistingHandlerException derives from it, so
 * catching this also covers that case.
 */
using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public class SubscriptionException : AsyncApiException
{
    public SubscriptionException(string message) : base(message)
    {
    }
        
    public SubscriptionException(string message, Exception exception) : base(message, exception)
    {
    }
}
