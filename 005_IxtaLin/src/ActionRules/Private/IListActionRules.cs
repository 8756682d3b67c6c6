/*
 * Single-method contract that returns the action rules on a device, with the result type of
 * IActionRuleClient.ListActionRulesAsync.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IListActionRules
    {
        Task<IList<ActionRule>> Async(BranenorDevice device, CancellationToken ct);
    }
}
