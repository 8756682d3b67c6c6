/*
 * Gives one entry point for action-rule, schedule, event-topic, action-template and virtual-input
 * operations on a BranenorDevice. Each call goes to an injected single-purpose handler, and that
 * handler's Async method does the device work. Each public method first checks its arguments.
 * Every method except AddActionRuleAsync then returns the handler's task unchanged.
 * AddActionRuleAsync instead makes two device calls in a fixed order: it reads the device's action
 * template ids through this same class, then passes the rule, rebuilt with converted actions, to
 * the add-rule handler.
 */
namespace IxtaLin.ActionRules.Private
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Actions;
    using IxtaLin.ActionRules.Events;
    using IxtaLin.ActionRules.Schedules;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    internal class ActionRuleClient : IActionRuleClient
    {
        /// <summary>
        /// There is one handler per public operation, and the class keeps no other state of its
        /// own.
        /// </summary>
        private readonly IAddActionRule addActionRule;
        private readonly IRemoveActionRule removeActionRule;
        private readonly IListActionRules listActionRules;
        private readonly IAddSchedule addSchedule;
        private readonly IRemoveSchedule removeSchedule;
        private readonly IListSchedules listSchedules;
        private readonly IGetEventInstances getEventInstances;
        private readonly IGetActionTemplateIds getActionTemplateIds;
        private readonly IChangeVirtualInputState changeVirtualInputState;

        public ActionRuleClient(
            IAddActionRule addActionRule, 
            IRemoveActionRule removeActionRule, 
            IListActionRules listActionRules, 
            IAddSchedule addSchedule, 
            IRemoveSchedule removeSchedule,
            IListSchedules listSchedules,
            IGetEventInstances getEventInstances,
            IGetActionTemplateIds getActionTemplateIds,
            IChangeVirtualInputState changeVirtualInputState)
        {
            // These checks run before any field is assigned.
            Parameter.RequiresNotNull(addActionRule, () => addActionRule);
            Parameter.RequiresNotNull(removeActionRule, () => removeActionRule);
            Parameter.RequiresNotNull(listActionRules, () => listActionRules);
            Parameter.RequiresNotNull(addSchedule, () => addSchedule);
            Parameter.RequiresNotNull(removeSchedule, () => removeSchedule);
            Parameter.RequiresNotNull(listSchedules, () => listSchedules);
            Parameter.RequiresNotNull(getEventInstances, () => getEventInstances);

            this.addActionRule = addActionRule;
            this.removeActionRule = removeActionRule;
            this.listActionRules = listActionRules;
            this.addSchedule = addSchedule;
            this.removeSchedule = removeSchedule;
            this.listSchedules = listSchedules;
            this.getEventInstances = getEventInstances;
            this.getActionTemplateIds = getActionTemplateIds;
            this.changeVirtualInputState = changeVirtualInputState;
        }

        /// <summary>
        /// The rule's actions are converted against the template ids of the device the rule is
        /// being added to, so the template list must be read from that same device.
        /// </summary>
        public async Task AddActionRuleAsync(BranenorDevice device, ActionRule actionRule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);
            Parameter.RequiresNotNull(actionRule, () => actionRule);

            // This is read first because both conversions below need it, and it goes through the
            // public GetActionTemplateIdsAsync rather than the handler directly.
            IList<string> actionTemplateIds = await this.GetActionTemplateIdsAsync(device, ct);
            var action = ActionConverter.ConvertAction(actionRule.Action, actionTemplateIds);
            // A rule with no failover action keeps null here, and no second conversion is
            // attempted.
            var failoverAction = actionRule.FailoverAction != null ? ActionConverter.ConvertAction(actionRule.FailoverAction, actionTemplateIds) : null;

            // The rule passed to the device is updatedActionRule, which carries the converted
            // actions, not the caller's actionRule.
            var updatedActionRule = actionRule.With(
                primaryAction: action,
                failoverAction: failoverAction);
             
            await this.addActionRule.Async(device, updatedActionRule, ct);
        }

        public Task RemoveActionRuleAsync(BranenorDevice device, ActionRule actionRule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);
            Parameter.RequiresNotNull(actionRule, () => actionRule);

            return this.removeActionRule.Async(device, actionRule, ct);
        }

        public Task<IList<ActionRule>> ListActionRulesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);

            return this.listActionRules.Async(device, ct);
        }

        /// <summary>
        /// The returned string is the id of the new schedule. RemoveScheduleAsync takes that id,
        /// and AddActionRule passes an ActionRule's ScheduleIds on to the device.
        /// </summary>
        public Task<string> AddScheduleAsync(BranenorDevice device, Schedule schedule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);
            Parameter.RequiresNotNull(schedule, () => schedule);

            return this.addSchedule.Async(device, schedule, ct);
        }

        public Task RemoveScheduleAsync(BranenorDevice device, string scheduleId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);
            // Unlike the other arguments, the id is rejected when it is blank or whitespace as
            // well as when it is null.
            Parameter.RequiresNotNullOrWhiteSpace(scheduleId, () => scheduleId);

            return this.removeSchedule.Async(device, scheduleId, ct);
        }

        public Task<IList<Schedule>> ListSchedulesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);

            return this.listSchedules.Async(device, ct);
        }

        /// <summary>
        /// The topics come from the event-instances handler unchanged.
        /// </summary>
        public Task<IList<Topic>> GetEventDescriptionsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);

            return this.getEventInstances.Async(device, ct);
        }

        public Task<IList<string>> GetActionTemplateIdsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);

            return this.getActionTemplateIds.Async(device, ct);
        }

        /// <summary>
        /// virtualPort and state are passed on as given, with no check on the port number here.
        /// </summary>
        public Task ChangeVirtualInputStateAsync(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, () => device);

            return this.changeVirtualInputState.Async(device, virtualPort, state, ct);
        }
    }
}
