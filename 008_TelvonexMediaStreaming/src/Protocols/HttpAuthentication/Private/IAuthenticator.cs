/*
 * Builds an authorization header from credentials, the request method and the request URI.
 */
namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private;

internal interface IAuthenticator
{
    IAuthorizationHeader GenerateAuthorizationHeader(
        System.Net.NetworkCredential credentials,
        string method,
        Uri uri
    );
}
