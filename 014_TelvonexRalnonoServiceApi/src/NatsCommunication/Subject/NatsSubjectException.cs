/*
 * Base exception for failed requests, subscriptions and unsubscriptions on a NATS subject, with
 * the cause as inner exception.
 */
using System;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

public class NatsSubjectException : Exception
{
    public NatsSubjectException(string message)
        : base(message)
    {
    }

    public NatsSubjectException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
