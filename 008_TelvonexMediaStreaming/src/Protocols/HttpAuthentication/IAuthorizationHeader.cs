namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication;

/// <summary>
/// Represents an authorization header.
/// </summary>
public interface IAuthorizationHeader
{
    /// <summary>
    /// Realm taken from the challenge; it may be null, for example with basic authentication.
    /// </summary>
    string? Realm { get; }

    string ToText();
}
