namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication;

/// <summary>
/// A challenge that can't be parsed or used.
/// </summary>
public class AuthenticationException : Exception
{
    public AuthenticationException(string message)
        : base(message)
    {
    }

    public AuthenticationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
