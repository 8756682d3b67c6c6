/*
 * Reply to install. Its constructor fixes Method to install, while apiVersion, the id and
 * generation in data, and any error are passed in.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Addon.Private
{
    internal class InstallAddonResponse : AddonResponseBase<IdParameter>
    {
        public InstallAddonResponse(
            string apiVersion,
            IdParameter data,
            AddonErrorInfo error) :
            base(apiVersion, BranenorAddonApi.InstallMethodName, data, error)
        {
        }
    }
}
