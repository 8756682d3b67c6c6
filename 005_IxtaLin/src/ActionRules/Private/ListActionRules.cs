/*
 * Builds the device's action rules in three steps. It fetches the action configurations and the
 * raw rules, turns the configurations into actions, and then lets ActionRuleConverter combine the
 * two.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.ActionService;
    using ActionRule = IxtaLin.ActionRules.ActionRule;

    internal class ListActionRules : IListActionRules
    {
        private readonly IActionClient actionClient;

        public ListActionRules(IActionClient actionClient)
        {
            Parameter.RequiresNotNull(actionClient);

            this.actionClient = actionClient;
        }

        public async Task<IList<ActionRule>> Async(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var actionConfigurations = await actionClient.GetActionConfigurationsAsync(device, ct);
            // A null rule response is replaced with an empty list, so a device with no rules still
            // goes through the converter instead of failing here.
            var rawActionRules = await actionClient.GetActionRulesAsync(device, ct) ?? new List<Services.ActionService.ActionRule>();
            var actions = ActionConverter.ToActions(actionConfigurations);

            return ActionRuleConverter.ToActionRules(rawActionRules, actions);
        }
    }
}
