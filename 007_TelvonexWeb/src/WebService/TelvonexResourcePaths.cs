/*
 * Holds the relative resource paths that requests combine with a service base address, grouped by
 * service; only the signal-service message path is a Uri, and it is built anew on each read.
 */
using System;

namespace Telvonex.Web.WebService
{
    /// <summary>
    /// This class contains resource paths that can be freely changed as the protocols are updated over time.
    /// </summary>
    internal static class TelvonexResourcePaths
    {
        #region OAuth Service (This is the only service that is _not_ hosted on the device)

        /// <summary>
        /// The same paths appear in the absolute OAuth addresses in TelvonexEndpoints, so changing
        /// them here does not move those addresses.
        /// </summary>
        internal const string TemporaryCredentials = "/oauth/v1.0/request_token";
        internal const string Authorize = "/oauth/v1.0/authorize";
        internal const string TokenCredentials = "/oauth/v1.0/access_token";

        #endregion

        #region ACC WEBSERVICE

        internal const string DynamicDns = "/ws/acc/server_dns.php";
        internal const string Sites = "/ws/acc/server_site.php";
        /// <summary>
        /// The RALNONO variant inserts RALNONO before the same u3a resource.
        /// </summary>
        internal const string UnilService = "/1.0/unil/u3a";
        internal const string UnilRalnonoService = "/1.0/unil/RALNONO/u3a";
        /// <summary>
        /// OAuthDeviceSignIn posts credentials to these three login paths: device, RALNONO client
        /// and RALNONO server.
        /// </summary>
        internal const string DeviceOAuthLogin = "/1.0/Session/OAuth/Login";
        internal const string RalnonoClientOAuthLogin = "/1.0/Session/OAuth/RALNONO/LoginClient";
        internal const string RalnonoServerOAuthLogin = "/1.0/Session/OAuth/RALNONO/LoginServer";

        #endregion

        #region  ACCWS

        internal const string DeviceSignalChannelInfo = "/1.0/Client/GetDeviceSignalChannel";
        internal const string GetSignalServerInfo = "/1.0/Device/RALNONO/GetSignalServer";
        internal const string SetSignalChannelInfo = "/1.0/Device/RALNONO/SetDeviceSignalChannel";
        internal const string DeactivateServer = "/1.0/Device/RALNONO/Deactivate";
        internal const string DeviceApplicationVersion = "/1.0/Client/GetDeviceApplicationVersion";
        /// <summary>
        /// Several Client and Device operations come as a plain and a RALNONO form, with RALNONO
        /// inserted before the last segment, e.g. GetBlob and RALNONO/GetBlob.
        /// </summary>
        internal const string GetRemoteData = "/1.0/Client/GetBlob";
        internal const string RalnonoGetRemoteData = "/1.0/Client/RALNONO/GetBlob";
        internal const string CreateCertificate = "/1.0/Client/CreateCertificate";
        internal const string SaveRemoteData = "/1.0/Client/SaveBlob";
        internal const string RalnonoSaveRemoteData = "/1.0/Client/RALNONO/SaveBlob";
        internal const string GetSalt = "/1.0/Session/GetSalt";
        internal const string GetSiteResources = "/1.0/Session/GetSiteResources";
        internal const string GetNotificationsUrl = "/1.0/Notifications/url";
        internal const string PutNotificationsDeviceUrl = "/1.0/Notifications/devices";
        internal const string PutNotificationsRalnonoServerUrl = "/1.0/Notifications/RALNONO/servers";
        internal const string PutNotificationsSubscriptionUrl = "/1.0/Notifications/subscriptions";

        #endregion

        #region SIGNAL SERVICE

        internal static Uri PostMessageUrl => new Uri("message", UriKind.Relative);

        #endregion
    }
}
