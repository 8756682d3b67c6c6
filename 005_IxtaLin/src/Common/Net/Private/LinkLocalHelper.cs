/*
 * Tests whether an address string lies in the 169.254 link-local range using an ordinal prefix
 * match.
 */
namespace IxtaLin.Common.Net.Private
{
    internal static class LinkLocalHelper
    {
        private const string LinkLocalPrefix = "169.254";

        public static bool IsLinkLocal(string ipAddress)
        {
            return ipAddress.StartsWith(LinkLocalPrefix, System.StringComparison.Ordinal);
        }
    }
}
