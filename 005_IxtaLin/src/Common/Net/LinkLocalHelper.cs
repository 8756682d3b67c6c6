/*
 * Flags an address string as link-local by its leading text.
 */
namespace IxtaLin.Common.Net
{
    internal static class LinkLocalHelper
    {
        private const string LinkLocalPrefix = "169.254";

        public static bool IsLinkLocal(string ipAddress)
        {
            // A null address throws here.
            return ipAddress.StartsWith(LinkLocalPrefix, System.StringComparison.Ordinal);
        }
    }
}
