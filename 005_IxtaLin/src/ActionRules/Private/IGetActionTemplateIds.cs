/*
 * Single-method contract that returns a device's action template ids as strings, mirroring
 * IActionRuleClient.GetActionTemplateIdsAsync.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IGetActionTemplateIds
    {
        Task<IList<string>> Async(BranenorDevice device, CancellationToken ct);
    }
}
