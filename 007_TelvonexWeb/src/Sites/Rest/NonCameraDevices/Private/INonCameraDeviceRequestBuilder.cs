/*
 * Builds the Request objects for listing, fetching, saving and deleting the non-camera devices of
 * a site. Single devices are addressed by serial number.
 */
namespace Telvonex.Web.Sites.Rest.NonCameraDevices.Private
{
    internal interface INonCameraDeviceRequestBuilder
    {
        Request BuildGetNonCameraDevicesRequest(long siteId);
        Request BuildPostNonCameraDeviceRequest(long siteId, SaveNonCameraDeviceDto device);
        Request BuildDeleteNonCameraDeviceRequest(long siteId, string serialNumber);
        Request BuildGetNonCameraDeviceRequest(long siteId, string serialNumber);
    }
}
