/*
 * Single-method contract for adding a schedule to a device; its string result matches
 * IActionRuleClient.AddScheduleAsync.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.ActionRules.Schedules;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IAddSchedule
    {
        Task<string> Async(BranenorDevice device, Schedule schedule, CancellationToken ct);
    }
}
