/*
 * Single-method contract that returns a device's event topics as Topic objects, the same result
 * type as IActionRuleClient.GetEventDescriptionsAsync.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.ActionRules.Events;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IGetEventInstances
    {
        Task<IList<Topic>> Async(BranenorDevice device, CancellationToken ct);
    }
}
