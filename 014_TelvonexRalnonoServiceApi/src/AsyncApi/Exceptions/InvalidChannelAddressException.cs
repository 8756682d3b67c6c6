/*
 * Async API exception offering three constructors: bare, with a message, or with a message and
 * causing exception.
 */
using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public class InvalidChannelAddressException : AsyncApiException
{
    public InvalidChannelAddressException()
    {
    }

    public InvalidChannelAddressException(string message) : base(message)
    {
    }

    public InvalidChannelAddressException(string message, Exception exception) : base(message, exception)
    {
    }
}
