using System.ServiceModel.Channels;

namespace IxtaLin.Common.WebServices.Private
{
    /// <summary>
    /// Builds the HTTP or HTTPS transport element depending on the security mode, with keep-alive
    /// on or off.
    /// </summary>
    internal interface IHttpTransportBindingFactory
    {
        /// <summary>
        /// Creates a http transport binding element
        /// </summary>
        /// <param name="securityMode">Security mode</param>
        /// <param name="keepAliveEnabled">Keep alive enabled</param>
        HttpTransportBindingElement CreateBindingElement(BranenorSecurityMode securityMode, bool keepAliveEnabled);
    }
}
