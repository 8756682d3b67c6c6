namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;

/// <summary>
///     An exception thrown when messaging connection serverConfiguration is not set.
/// </summary>
internal class ConnectionOptionsException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ConnectionOptionsException"/> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    public ConnectionOptionsException(string message)
        : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ConnectionOptionsException"/> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    /// <param name="innerException">The exception inner exception.</param>
    public ConnectionOptionsException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
