/*
 * Reply to uninstall. It derives from the plain base, so it carries no data: only apiVersion, a
 * fixed uninstall method and an optional error.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Addon.Private
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Simplicity.")]
    internal class UninstallAddonResponse : AddonResponseBase
    {
        public UninstallAddonResponse(
            string apiVersion,
            AddonErrorInfo error) :
            base(apiVersion, BranenorAddonApi.UninstallMethodName, error)
        {
        }
    }
}
