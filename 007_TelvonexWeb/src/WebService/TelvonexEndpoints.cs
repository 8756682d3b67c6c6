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
    }
}
