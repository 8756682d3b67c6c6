/*
 * Path formats for the non-camera device endpoints, where {0} takes the site id and {1} the serial
 * number.
 */
namespace Telvonex.Web.Sites.Rest.NonCameraDevices.Private
{
    internal static class NonCameraDeviceApiConstants
    {
        public const string GetDevices = "/sites/{0}/nonCameraDevices";
        /// <summary>
        /// This is the same path as GetDevices, so only the HTTP verb tells the two calls apart.
        /// </summary>
        public const string PostDevice = "/sites/{0}/nonCameraDevices";
        public const string DeleteDevice = "/sites/{0}/nonCameraDevices/{1}";
        public const string GetDevice = "/sites/{0}/nonCameraDevices/{1}";
    }
}
