using System;

namespace Telvonex.Web.WebService
{
    /// <summary>
    /// This class contains the endpoints of external Telvonex services that must be hard coded in the library.
    /// </summary>
    internal static class TelvonexEndpoints
    {
        /// <summary>
        /// Carries no scheme, so callers must prefix "http" or "https".
        /// </summary>
        internal const string UserInfoAddress = "://www.vendor.example/core/ci/myname_xml.php";
        internal static readonly Uri InventoryAddress = new Uri("http://aitws.vendor.example/ws/ait/inventory/");

        /// <summary>
        /// The setting that moves the fixed addresses below onto another host (scheme, host and
        /// port; the path stays), e.g. http://127.0.0.1:19080 for a stand-in. Unset, they stay.
        /// </summary>
        internal const string WebHostSetting = "TELVONEX_WEB_HOST";

        internal static readonly Uri RemoteAccessWebServiceHostOne = OnHost(new Uri("https://ws1.vendor.example/"));
        internal static readonly Uri RemoteAccessWebServiceHostTwo = OnHost(new Uri("https://ws2.vendor.example/"));
        internal static readonly Uri RemoteAccessWebServiceHostThree = OnHost(new Uri("https://ws3.vendor.example/"));

        internal static readonly Uri TemporaryCredentialsEndpoint = OnHost(new Uri("https://oauth.vendor.example/oauth/v1.0/request_token"));
        internal static readonly Uri AuthorizeEndpoint = OnHost(new Uri("https://oauth.vendor.example/oauth/v1.0/authorize"));
        internal static readonly Uri TokenCredentialsEndpoint = OnHost(new Uri("https://oauth.vendor.example/oauth/v1.0/access_token"));

        internal static Uri OnHost(Uri address)
        {
            var host = Environment.GetEnvironmentVariable(WebHostSetting);
            if (string.IsNullOrWhiteSpace(host))
            {
                return address;
            }

            var target = new Uri(host);
            return new UriBuilder(address) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
        }

        internal static string OnHost(string address)
        {
            return OnHost(new Uri(address)).ToString();
        }
    }
}
