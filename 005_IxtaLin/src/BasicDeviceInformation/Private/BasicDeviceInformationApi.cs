namespace IxtaLin.BasicDeviceInformation.Private
{
    using System.Net.Http;

    /// <summary>
    /// The basic device information API.
    /// </summary>
    internal class BasicDeviceInformationApi
    {
        /// <summary>
        /// Basic device information CGI path.
        /// </summary>
        internal const string CgiPath = "telvonex-cgi/basicdeviceinfo.cgi";

        /// <summary>
        /// Default API version.
        /// </summary>
        internal const string ApiVersion = "1.0";

        /// <summary>
        /// Get all properties method.
        /// </summary>
        internal const string GetAllPropertiesMethod = "getAllProperties";

        /// <summary>
        /// Get (some) properties method.
        /// </summary>
        internal const string GetPropertiesMethod = "getProperties";

        /// <summary>
        /// Get supported versions method.
        /// </summary>
        internal const string GetSupportedVersionsMethod = "getSupportedVersions";
    }
}
