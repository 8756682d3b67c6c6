using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

/// <summary>
/// Exception used when communication with a Message Broker fails.
/// </summary>
public sealed class CommunicationException : AsyncApiException
{
    /// <summary>
    /// Initializes a new instance of a <see cref="CommunicationException"/>.
    /// </summary>
    /// <param name="message">The message on the exception.</param>
    public CommunicationException(string message) : base(message)
    {
    }
        
    /// <summary>
    /// Initializes a new instance of a <see cref="CommunicationException"/>.
    /// </summary>
    /// <param name="message">The message on the exception.</param>
    /// <param name="exception">The base exception.</param>
    public CommunicationException(string message, Exception exception) : base(message, exception)
    {
    }
}
