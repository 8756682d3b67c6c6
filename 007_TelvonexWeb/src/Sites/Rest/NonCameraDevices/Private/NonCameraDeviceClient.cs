/*
 * Client for a site's non-camera devices. Each method checks its arguments, has the request
 * builder produce the URI and body, and hands the request to the REST client, which returns the
 * status and the parsed data. Listing devices and fetching one device use GET, saving uses POST
 * and removal uses DELETE. Each method returns the REST client's task directly without awaiting
 * it.
 */
namespace Telvonex.Web.Sites.Rest.NonCameraDevices.Private;

using Telvonex.Core.Contracts;
using Telvonex.Web.OAuth;
using Telvonex.Web.Sites.Rest.Common;
using Telvonex.Web.Sites.Rest.Common.Client;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

internal class NonCameraDeviceClient : INonCameraDeviceClient
{
	public NonCameraDeviceClient(INonCameraDeviceRequestBuilder requestBuilder, IRequestRestClient requestRestClient)
	{
		this.requestBuilder = requestBuilder;
		this.requestRestClient = requestRestClient;
	}

	public Task<Response<IEnumerable<NonCameraDeviceDto>>> GetDevicesAsync(long siteId, TokenCredentials credentials, CancellationToken ct)
	{
		// The method is not async, so anything these checks throw surfaces at the call itself
		// rather than in the returned task.
		Parameter.Requires(siteId > 0);
		Parameter.RequiresNotNull(credentials);
		
		var request = this.requestBuilder.BuildGetNonCameraDevicesRequest(siteId);
		return this.requestRestClient.SendAndParseGetRequestAsync<IEnumerable<NonCameraDeviceDto>>(request, credentials, ct);
	}

	public Task<Response<NonCameraDeviceDto>> SaveNonCameraDeviceAsync(long siteId, SaveNonCameraDeviceDto device, TokenCredentials credentials, CancellationToken ct)
	{
		Parameter.Requires(siteId > 0);
		Parameter.RequiresNotNull(device);
		Parameter.RequiresNotNull(credentials);
		
		// The body is the SaveNonCameraDeviceDto serialized as JSON. The reply is parsed as
		// NonCameraDeviceDto, which derives from the save DTO.
		var request = this.requestBuilder.BuildPostNonCameraDeviceRequest(siteId, device);
		return this.requestRestClient.SendAndParsePostRequestAsync<NonCameraDeviceDto>(request, credentials, ct);
	}

	public Task<Response> DeleteNonCameraDeviceAsync(long siteId, string serialNumber, TokenCredentials credentials, CancellationToken ct)
	{
		Parameter.Requires(siteId > 0);
		Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
		Parameter.RequiresNotNull(credentials);
		
		var request = this.requestBuilder.BuildDeleteNonCameraDeviceRequest(siteId, serialNumber);
		// Deletion yields a Response with a status only and no device data.
		return this.requestRestClient.SendDeleteRequestAsync(request, credentials, ct);
	}

	public Task<Response<NonCameraDeviceDto>> GetNonCameraDeviceAsync(long siteId, string serialNumber, TokenCredentials credentials, CancellationToken ct)
	{
		Parameter.Requires(siteId > 0);
		Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
		Parameter.RequiresNotNull(credentials);
		
		var request = this.requestBuilder.BuildGetNonCameraDeviceRequest(siteId, serialNumber);
		return this.requestRestClient.SendAndParseGetRequestAsync<NonCameraDeviceDto>(request, credentials, ct);
	}

	private readonly INonCameraDeviceRequestBuilder requestBuilder;
	private readonly IRequestRestClient requestRestClient;
}
