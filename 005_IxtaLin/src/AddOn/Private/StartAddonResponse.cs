/*
 * Reply to start. The constructor fixes Method to start and passes apiVersion, an IdParameter as
 * data, and any error on to the base, where HasError tells failure apart.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Addon.Private
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Simplicity.")]
    internal class StartAddonResponse : AddonResponseBase<IdParameter>
    {
        public StartAddonResponse(
            string apiVersion,
            IdParameter data,
            AddonErrorInfo error) :
            base(apiVersion, BranenorAddonApi.StartMethodName, data, error)
        {
        }
    }
}
