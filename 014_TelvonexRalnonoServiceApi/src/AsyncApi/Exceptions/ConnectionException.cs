using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

/// <summary>
/// Exception used when connecting to a Message Broker fails.
/// </summary>
public sealed class ConnectionException : AsyncApiException
{
    /// <summary>
    /// Initializes a new instance of a <see cref="ConnectionException"/>.
    /// </summary>
    /// <param name="message">The message on the exception.</param>
    public ConnectionException(string message) : base(message)
    {
    }
        
    /// <summary>
    /// Initializes a new instance of a <see cref="ConnectionException"/>.
    /// </summary>
    /// <param name="message">The message on the exception.</param>
    /// <param name="exception">The base exception.</param>
    public ConnectionException(string message, Exception exception) : base(message, exception)
    {
    }
}
