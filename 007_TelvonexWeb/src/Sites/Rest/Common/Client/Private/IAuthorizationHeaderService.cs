/*
 * Produces the Authorization header value for a request, given its HTTP method and token
 * credentials.
 */
using System.Net.Http;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.Common.Client.Private
{
    internal interface IAuthorizationHeaderService
    {
        string GetAuthorizationHeader(HttpMethod method, Request request, TokenCredentials tokenCredentials);
    }
}
