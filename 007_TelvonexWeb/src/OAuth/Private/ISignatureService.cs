/*
 * Computes a request signature from method, URL and normalized parameter string, with client
 * credentials alone or with OAuth credentials too.
 */
namespace Telvonex.Web.OAuth.Private
{
    internal interface ISignatureService
    {
        string GenerateSignature(System.Net.Http.HttpMethod method, Uri url, ClientCredentials credentials, string queryParameters);

        string GenerateSignature(System.Net.Http.HttpMethod method, Uri url, ClientCredentials clientCredentials, OAuthCredentials credentials, string queryParameters);
    }
}
