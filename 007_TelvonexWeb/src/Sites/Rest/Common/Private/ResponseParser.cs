/*
 * Turns an HTTP response into a typed Response. Non-success statuses are passed through without
 * reading the body, and a success body is deserialized from JSON.
 */
namespace Telvonex.Web.Sites.Rest.Common.Private;

using Telvonex.Web.Sites.Rest.Common.Serializer;
using System.Net.Http;
using System.Threading.Tasks;

internal class ResponseParser : IResponseParser
{
	public ResponseParser(IJsonSerializer jsonSerializer)
	{
		this.jsonSerializer = jsonSerializer;
	}
	
	public async Task<Response<T>> ReadAndParseAsync<T>(HttpResponseMessage response) where T : class
	{
		var status = ResponseStatusConverter.Convert(response.StatusCode);

		if (status != ResponseStatus.Ok)
		{
			return new Response<T>(status, null, null);
		}

		var json = await response.Content.ReadAsStringAsync();

		if (this.jsonSerializer.TryDeserializeObject<T>(json, out var obj))
		{
			return new Response<T>(obj);
		}

		// A 2xx body that fails to deserialize is reported as ProtocolError, not Ok.
		return new Response<T>(ResponseStatus.ProtocolError, null, null);
	}

	private readonly IJsonSerializer jsonSerializer;
}
