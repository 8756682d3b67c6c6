/*
 * Sends GET, PUT, POST and DELETE requests through the injected REST client and turns each outcome
 * into a Response value, so transport failures do not escape as exceptions. Responses with bodies
 * go through the response parser, while deletes only map the status code. An HttpRequestException
 * thrown while sending or parsing becomes a Response that carries that exception.
 */
namespace Telvonex.Web.Sites.Rest.Common.Client.Private;

using Telvonex.Web.OAuth;
using Telvonex.Web.Sites.Rest.Common;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal class RequestRestClient : IRequestRestClient
{
	public RequestRestClient(IRestClient restClient, IResponseParser responseParser)
	{
		this.restClient = restClient;
		this.responseParser = responseParser;
	}

	public async Task<Response<T>> SendAndParseGetRequestAsync<T>(Request request, TokenCredentials tokenCredentials, CancellationToken ct) where T : class
	{
		try
		{
			var response = await this.restClient.GetAsync(request, tokenCredentials, ct);
			// Parsing is awaited inside the try block, so an HttpRequestException raised while the
			// body is being read is converted as well.
			return await this.responseParser.ReadAndParseAsync<T>(response);
		}
		catch (HttpRequestException e)
		{
			// Other exception types are not caught here and reach the caller, including
			// cancellation.
			return new Response<T>(e);
		}	
	}

	public async Task<Response<T>> SendAndParsePutRequestAsync<T>(Request request, TokenCredentials tokenCredentials, CancellationToken ct) where T : class
	{
		try
		{
			var response = await this.restClient.PutAsync(request, tokenCredentials, ct);
			return await this.responseParser.ReadAndParseAsync<T>(response);
		}
		catch (HttpRequestException e)
		{
			return new Response<T>(e);
		}
	}

	public async Task<Response<T>> SendAndParsePostRequestAsync<T>(Request request, TokenCredentials tokenCredentials, CancellationToken ct) where T : class
	{
		try
		{
			var response = await this.restClient.PostAsync(request, tokenCredentials, ct);
			return await this.responseParser.ReadAndParseAsync<T>(response);
		}
		catch (HttpRequestException e)
		{
			return new Response<T>(e);
		}
	}

	public async Task<Response> SendDeleteRequestAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct)
	{
		try
		{
			var response = await this.restClient.DeleteAsync(request, tokenCredentials, ct);
			// A delete result carries only the converted status, and any response body is ignored.
			return new Response(ResponseStatusConverter.Convert(response.StatusCode));
		}
		catch (HttpRequestException e)
		{
			return new Response(e);
		}
	}

	private readonly IRestClient restClient;
	private readonly IResponseParser responseParser;
}
