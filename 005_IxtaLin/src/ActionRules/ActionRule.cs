/*
 * Holds one action rule as a value whose nine properties are set only by the constructor, since
 * every setter is private. To change a rule you build a new one: With copies the id, name, enabled
 * flag, timeout, start event, condition list and schedule id list into a new instance and swaps in
 * only the primary and failover actions. The copy shares the same list instances as the source
 * rule rather than copying them.
 */
namespace IxtaLin.ActionRules
{
    using System.Collections.Generic;
    using IxtaLin.ActionRules.Actions;
    using IxtaLin.ActionRules.Events;

    /// <summary>
    /// An action rule: the action a start event (and its conditions and schedules) sets off.
    /// </summary>
    public class ActionRule
    {
        public ActionRule(
            string id,
            string name,
            bool isEnabled,
            Action action,
            Action failoverAction,
            int? activationTimeout,
            EventDescription startEventDescription,
            IList<EventDescription> conditionDescriptions,
            IList<string> scheduleIds)
        {
            this.Id = id;
            this.Name = name;
            this.IsEnabled = isEnabled;
            this.Action = action;
            this.FailoverAction = failoverAction;
            this.ActivationTimeout = activationTimeout;
            this.StartEventDescription = startEventDescription;
            // A null list becomes a new empty list, so ConditionDescriptions and ScheduleIds are
            // never null; a non-null list is kept as the same instance.
            this.ConditionDescriptions = conditionDescriptions ?? new List<EventDescription>();
            this.ScheduleIds = scheduleIds ?? new List<string>();
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public bool IsEnabled { get; private set; }

        public Action Action { get; private set; }

        public Action FailoverAction { get; private set; }

        /// <summary>Seconds the rule stays active after its start event, or null.</summary>
        public int? ActivationTimeout { get; private set; }

        public EventDescription StartEventDescription { get; private set; }

        public IList<EventDescription> ConditionDescriptions { get; private set; }

        public IList<string> ScheduleIds { get; private set; }

        /// <summary>A copy with the given actions in place of this rule's.</summary>
        public ActionRule With(Action primaryAction, Action failoverAction)
            => new ActionRule(this.Id, this.Name, this.IsEnabled, primaryAction, failoverAction, this.ActivationTimeout,
                              this.StartEventDescription, this.ConditionDescriptions, this.ScheduleIds);
    }
}
