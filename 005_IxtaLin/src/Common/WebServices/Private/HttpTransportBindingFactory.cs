using System.Net;
using System.ServiceModel.Channels;
using IxtaLin.Common.Net;

namespace IxtaLin.Common.WebServices.Private
{
    /// <summary>
    /// HTTP or HTTPS transport for the device's web services, authenticating with Basic or Digest
    /// as the security mode says.
    /// </summary>
    internal class HttpTransportBindingFactory : IHttpTransportBindingFactory
    {
        private const int MaxMessageSize = 64 * 1024 * 1024;

        public HttpTransportBindingElement CreateBindingElement(BranenorSecurityMode securityMode, bool keepAliveEnabled)
        {
            var element = SecurityModeHelper.IsHttps(securityMode) ? new HttpsTransportBindingElement() : new HttpTransportBindingElement();
            element.AuthenticationScheme = SecurityModeHelper.IsDigest(securityMode) || SecurityConfiguration.RequireDigestAuthentication
                ? AuthenticationSchemes.Digest
                : AuthenticationSchemes.Basic;
            element.KeepAliveEnabled = keepAliveEnabled;
            element.MaxReceivedMessageSize = MaxMessageSize;
            element.MaxBufferSize = MaxMessageSize;
            return element;
        }
    }
}
