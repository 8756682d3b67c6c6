namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;

/// <summary>
///     An exception thrown if a messaging connection cannot be created.
/// </summary>
public class NatsChannelConnectionException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="NatsChannelConnectionException" /> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    public NatsChannelConnectionException(string message)
        : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="NatsChannelConnectionException" /> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    /// <param name="exception">The inner exception.</param>
    public NatsChannelConnectionException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
