/*
 * Wraps a failure while answering an incoming request; it goes to the error callback rather than
 * to the caller.
 */
using System;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

public class RequestMessageHandlerException : NatsSubjectException
{
    public RequestMessageHandlerException(string message)
        : base(message)
    {
    }

    public RequestMessageHandlerException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
