using System.Net;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication;

/// <summary>
/// A service for setting and updating authentication challenges for resource hosts,
/// and thereafter issuing matching request headers for these resource hosts.
/// </summary>
internal interface IAuthenticationService
{
    /// <summary>
    /// Parses an authentication challenge from a sequence of parameter strings
    /// </summary>
    /// <param name="scheme">The authentication scheme, for example 'Digest'</param>
    /// <param name="parameterStrings">The authentication parameter strings, for example [realm="...", qop="auth", nonce="...", algorithm=MD5]</param>
    /// <returns>A parsed <see cref="AuthenticationChallenge" /></returns>
    AuthenticationChallenge ParseChallenge(
        string scheme,
        IEnumerable<string> parameterStrings,
        bool useCarelessMode = false
    );

    /// <summary>
    /// Sets or updates authentication challenges for the specified resource host.
    /// </summary>
    void SetChallenges(ResourceHost resourceHost, string userName, IEnumerable<AuthenticationChallenge> challenges);

    /// <summary>
    /// Tries to generate an authorization header to use with requests coming from this resource host.
    /// </summary>
    /// <param name="resourceHost">The resource host</param>
    /// <param name="method">The request method</param>
    /// <param name="url">The request URL</param>
    /// <param name="credentials">The credentials to authenticate with</param>
    /// <param name="allowBasic">Specifies if basic authentication is allowed if no digest challenge is available for the host</param>
    /// <returns></returns>
    IAuthorizationHeader? TryGenerateAuthorizationHeader(
        ResourceHost resourceHost,
        string method,
        Uri url,
        NetworkCredential credentials,
        bool allowBasic
    );

    /// <summary>
    /// Clears authentication challenges for the specified resource host.
    /// </summary>
    void ClearChallenges(ResourceHost resourceHost, string userName);
}
