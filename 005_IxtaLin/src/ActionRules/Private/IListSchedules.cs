/*
 * Single-method contract that returns the schedules stored on a device, in the same list type that
 * IActionRuleClient.ListSchedulesAsync returns.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.ActionRules.Schedules;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IListSchedules
    {
        Task<IList<Schedule>> Async(BranenorDevice device, CancellationToken ct);
    }
}
