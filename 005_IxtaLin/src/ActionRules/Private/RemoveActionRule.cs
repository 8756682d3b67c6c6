/*
 * Deletes an action rule from a device together with the action configurations it uses. It removes
 * the rule itself, then its primary action's configuration, then its failover action's
 * configuration when one is set.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.ActionService;
    using ActionRule = IxtaLin.ActionRules.ActionRule;

    internal class RemoveActionRule : IRemoveActionRule
    {
        private readonly IActionClient actionClient;

        public RemoveActionRule(IActionClient actionClient)
        {
            Parameter.RequiresNotNull(actionClient);

            this.actionClient = actionClient;
        }
        public async Task Async(BranenorDevice device, ActionRule actionRule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(actionRule, nameof(actionRule));

            // The calls run one after another. If one throws, the later removals are not
            // attempted, so configurations can remain on the device.
            await actionClient.RemoveActionRuleAsync(device, actionRule.Id, ct);
            await actionClient.RemoveActionConfigurationAsync(device, actionRule.Action.Id, ct);

            if (actionRule.FailoverAction != null)
            {
                await actionClient.RemoveActionConfigurationAsync(device, actionRule.FailoverAction.Id, ct);
            }
        }
    }
}
