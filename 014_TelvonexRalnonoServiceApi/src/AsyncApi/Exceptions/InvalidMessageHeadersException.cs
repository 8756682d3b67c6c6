/*
 * Async API exception that always requires a message, optionally wrapping the exception that
 * caused it.
 */
using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public class InvalidMessageHeadersException : AsyncApiException
{
    public InvalidMessageHeadersException(string message) : base(message)
    {
    }
        
    public InvalidMessageHeadersException(string message, Exception exception) : base(message, exception)
    {
    }
}
