/*
 * Declares the asynchronous operations for managing action rules, schedules and virtual inputs on
 * a given BranenorDevice, and each one takes the target device and a cancellation token. Rules are
 * added and removed as ActionRule objects, while schedules are removed by id string. The listing
 * methods return the device's rules, schedules, event topics and action template ids.
 */
namespace IxtaLin.ActionRules
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.ActionRules.Events;
    using IxtaLin.ActionRules.Schedules;

    /// <summary>
    /// Action rules, schedules, event descriptions and virtual inputs on a device.
    /// </summary>
    public interface IActionRuleClient
    {
        Task AddActionRuleAsync(BranenorDevice device, ActionRule actionRule, CancellationToken ct);

        Task RemoveActionRuleAsync(BranenorDevice device, ActionRule actionRule, CancellationToken ct);

        Task<IList<ActionRule>> ListActionRulesAsync(BranenorDevice device, CancellationToken ct);

        Task<string> AddScheduleAsync(BranenorDevice device, Schedule schedule, CancellationToken ct);

        Task RemoveScheduleAsync(BranenorDevice device, string scheduleId, CancellationToken ct);

        Task<IList<Schedule>> ListSchedulesAsync(BranenorDevice device, CancellationToken ct);

        Task<IList<Topic>> GetEventDescriptionsAsync(BranenorDevice device, CancellationToken ct);

        Task<IList<string>> GetActionTemplateIdsAsync(BranenorDevice device, CancellationToken ct);

        Task ChangeVirtualInputStateAsync(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct);
    }
}
