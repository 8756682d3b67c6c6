/*
 * Uninstall request whose params carry the add-on id and optional generation. The constructor
 * fixes method to uninstall, so callers pass only apiVersion and the parameters.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Addon.Private
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Simplicity.")]
    internal class UninstallAddonRequest : AddonRequestBase<IdParameter>
    {
        public UninstallAddonRequest(string apiVersion, IdParameter parameters)
            : base(apiVersion, BranenorAddonApi.UninstallMethodName, parameters)
        {
        }
    }
}
