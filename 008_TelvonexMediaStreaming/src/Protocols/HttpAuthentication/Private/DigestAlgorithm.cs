namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private;

/// <summary>
/// None means the challenge named no algorithm; Unknown means it named one that is not supported.
/// </summary>
internal enum DigestAlgorithm
{
    None,
    Unknown,

    /// <summary>
    /// MD5
    /// </summary>
    MD5,

    /// <summary>
    /// MD5-sess
    /// </summary>
    MD5Session
}
