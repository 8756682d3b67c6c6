namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private;

/// <summary>
/// None means the challenge offered no qop; Unknown means it offered a qop value that is not
/// supported.
/// </summary>
internal enum DigestAuthenticationQop
{
    None,
    Unknown,

    /// <summary>
    /// Authentication
    /// </summary>
    Auth,

    /// <summary>
    /// Authentication with body data integrity
    /// </summary>
    AuthInt
}
