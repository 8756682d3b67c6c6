/*
 * Reply to stop. The constructor fixes Method to stop and passes apiVersion, an IdParameter as
 * data, and any error on to the base, where HasError tells failure apart.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Addon.Private
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Simplicity.")]
    internal class StopAddonResponse : AddonResponseBase<IdParameter>
    {
        public StopAddonResponse(
            string apiVersion,
            IdParameter data,
            AddonErrorInfo error) :
            base(apiVersion, BranenorAddonApi.StopMethodName, data, error)
        {
        }
    }
}
