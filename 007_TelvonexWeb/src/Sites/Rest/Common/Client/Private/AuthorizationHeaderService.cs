/*
 * Produces the value for an HTTP Authorization header. It asks the signing service to sign the
 * request's method and URI with the token credentials and with the client credentials they carry.
 */
namespace Telvonex.Web.Sites.Rest.Common.Client.Private;

using Telvonex.Web.OAuth;
using System.Net.Http;

internal class AuthorizationHeaderService : IAuthorizationHeaderService
{
	public AuthorizationHeaderService(ISigningService signingService)
	{
		this.signingService = signingService;
	}

	public string GetAuthorizationHeader(HttpMethod method, Request request, TokenCredentials tokenCredentials)
	{
		return this.signingService.CreateSigningRequest(method, request.Uri, tokenCredentials.ClientCredentials, tokenCredentials).GetAuthorizationHeader();
	}

	private readonly ISigningService signingService;
}
