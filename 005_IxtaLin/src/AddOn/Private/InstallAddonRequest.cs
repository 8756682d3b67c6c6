/*
 * Install request carrying only apiVersion and method, while the file goes in its own multipart
 * part.
 */
namespace IxtaLin.Addon.Private
{
    internal class InstallAddonRequest : AddonRequestBase
    {
        public InstallAddonRequest(string apiVersion)
            : base(apiVersion, BranenorAddonApi.InstallMethodName)
        {
        }
    }
}
