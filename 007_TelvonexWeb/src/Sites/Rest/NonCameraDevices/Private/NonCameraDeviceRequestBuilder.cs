/*
 * Builds Request objects for the non-camera device endpoints. The site id is formatted with the
 * invariant culture, then it and any serial number are URL-encoded into the path. The POST body is
 * the device serialized by the shared JSON serializer.
 */
namespace Telvonex.Web.Sites.Rest.NonCameraDevices.Private;

using Telvonex.Web.Sites.Rest.Common;
using Telvonex.Web.Sites.Rest.Common.Serializer;
using Telvonex.Web.Sites.Rest.Common.UriHelper;
using System.Globalization;

internal class NonCameraDeviceRequestBuilder : INonCameraDeviceRequestBuilder
{
	public NonCameraDeviceRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer)
	{
		this.uriHelper = uriHelper;
		this.jsonSerializer = jsonSerializer;
	}

	public Request BuildGetNonCameraDevicesRequest(long siteId)
	{
		var uri = this.uriHelper.BuildEncodedUrl(GetNonCameraDevicesUriFormat, siteId.ToString(CultureInfo.InvariantCulture));
		return new Request(uri);
	}

	public Request BuildPostNonCameraDeviceRequest(long siteId, SaveNonCameraDeviceDto device)
	{
		// POST targets the same collection path as the device list, for example
		// /sites/42/nonCameraDevices.
		var uri = this.uriHelper.BuildEncodedUrl(GetNonCameraDevicesUriFormat, siteId.ToString(CultureInfo.InvariantCulture));
		var json = this.jsonSerializer.SerializeObject(device);
		return new Request(uri, json);
	}

	public Request BuildDeleteNonCameraDeviceRequest(long siteId, string serialNumber)
	{
		// Delete and single-device GET share one path. For site 42 and serial ABC it is
		// /sites/42/nonCameraDevices/ABC, and only the HTTP method the caller picks differs.
		var uri = this.uriHelper.BuildEncodedUrl(NonCameraDeviceSitesUriFormat, siteId.ToString(CultureInfo.InvariantCulture), serialNumber);
		return new Request(uri);
	}

	public Request BuildGetNonCameraDeviceRequest(long siteId, string serialNumber)
	{
		var uri = this.uriHelper.BuildEncodedUrl(NonCameraDeviceSitesUriFormat, siteId.ToString(CultureInfo.InvariantCulture), serialNumber);
		return new Request(uri);
	}

	private const string GetNonCameraDevicesUriFormat = "/sites/{0}/nonCameraDevices";
	private const string NonCameraDeviceSitesUriFormat = "/sites/{0}/nonCameraDevices/{1}";

	private readonly IUriHelper uriHelper;
	private readonly IJsonSerializer jsonSerializer;
}
