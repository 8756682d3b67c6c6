/*
 * Start request whose params carry the add-on id and optional generation. The constructor fixes
 * method to start, so callers pass only apiVersion and the parameters.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Addon.Private
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Simplicity.")]
    internal class StartAddonRequest : AddonRequestBase<IdParameter>
    {
        public StartAddonRequest(string apiVersion, IdParameter parameters)
            : base(apiVersion, BranenorAddonApi.StartMethodName, parameters)
        {
        }
    }
}
