/*
 * Fetches a snapshot from a video source. RequestBuilder turns the options into CGI parameters,
 * the CGI client fetches the bytes from the image CGI path, and the parser rejects an empty reply.
 */
namespace IxtaLin.Image.Private
{
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Contracts;
	using IxtaLin.Cgi;

	internal class ImageClient : IImageClient
	{
		private readonly ICgiClient cgiClient;
		private readonly IRequestBuilder requestBuilder;
		private readonly IResponseParser responseParser;

		public ImageClient(ICgiClient cgiClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
		{
			// All three collaborators are checked at construction, so a null one fails here rather
			// than at the first snapshot.
			Parameter.RequiresNotNull(cgiClient, nameof(cgiClient));
			Parameter.RequiresNotNull(requestBuilder, nameof(requestBuilder));
			Parameter.RequiresNotNull(responseParser, nameof(responseParser));

			this.cgiClient = cgiClient;
			this.requestBuilder = requestBuilder;
			this.responseParser = responseParser;
		}

		public Task<byte[]> GetSnapshotAsync(BranenorVideoSource device, SnapshotOptions snapshotsOptions, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			Parameter.RequiresNotNull(snapshotsOptions, nameof(snapshotsOptions));

			var parameters = this.requestBuilder.MakeCgiParameters(device, snapshotsOptions);

			// The fetched bytes go through ParseGetImageResponse, which throws on a null or empty
			// reply.
			return this.cgiClient.GetDataAsync(device, "telvonex-cgi/jpg/image.cgi", parameters, ct)
				.Then(result => this.responseParser.ParseGetImageResponse(result));
		}
	}
}
