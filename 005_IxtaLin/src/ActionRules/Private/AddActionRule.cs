/*
 * Uploads an action rule to a device through the action client in three ordered calls. First the
 * primary action is added as an action configuration, then the failover action when the rule has
 * one. Last, a new action rule is added that refers to the configuration ids those calls returned,
 * together with the rule's schedule ids. The rule call has to come last because it needs those
 * returned ids.
 */
namespace IxtaLin.ActionRules.Private
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.ActionService;
    using ActionRule = IxtaLin.ActionRules.ActionRule;
    using System.Threading;
    using System.Threading.Tasks;

    internal class AddActionRule : IAddActionRule
    {
        private readonly IActionClient actionClient;
        
        public AddActionRule(IActionClient actionClient)
        {
            Parameter.RequiresNotNull(actionClient, nameof(actionClient));

            this.actionClient = actionClient;
        }

        public async Task Async(BranenorDevice device, ActionRule actionRule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(actionRule, nameof(actionRule));

            var actionConfigurationId = await this.actionClient.AddActionConfigurationAsync(device, ActionConverter.ToNewActionConfiguration(actionRule.Action), ct);
            string failoverActionId = null;
            if (actionRule.FailoverAction != null)
            {
                failoverActionId = await this.actionClient.AddActionConfigurationAsync(device, ActionConverter.ToNewActionConfiguration(actionRule.FailoverAction), ct);
            }
            
            var newActionRule = ActionRuleConverter.ToNewActionRule(actionRule, actionConfigurationId, failoverActionId, actionRule.ScheduleIds);
            
            await this.actionClient.AddActionRuleAsync(device, newActionRule, ct);
        }
  }
}
