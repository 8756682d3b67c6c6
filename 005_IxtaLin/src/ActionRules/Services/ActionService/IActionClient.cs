/*
 * Lists the action service calls the rest of the code makes on a device. These cover reading
 * templates, adding and removing action and recipient configurations, and adding, listing and
 * removing action rules. Each call names the target BranenorDevice and takes a cancellation token.
 * Each add returns a string id, the same kind of value that the matching remove takes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.ActionRules.Services.ActionService;

interface IActionClient
{
    Task<IList<ActionTemplate>> GetActionTemplatesAsync(BranenorDevice device, CancellationToken ct);

    Task<string> AddActionConfigurationAsync(BranenorDevice device, NewActionConfiguration newActionConfiguration, CancellationToken ct);

    /// <summary>
    /// The service contract declares an in-use fault for removing a configuration, so remove the
    /// rules that refer to it first.
    /// </summary>
    Task RemoveActionConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct);

    Task<IList<ActionConfiguration>> GetActionConfigurationsAsync(BranenorDevice device, CancellationToken ct);

    Task<IList<RecipientTemplate>> GetRecipientTemplatesAsync(BranenorDevice device, CancellationToken ct);

    Task<string> AddRecipientConfigurationAsync(BranenorDevice device, NewRecipientConfiguration newRecipientConfiguration, CancellationToken ct);

    Task RemoveRecipientConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct);

    Task<IList<RecipientConfiguration>> GetRecipientConfigurationsAsync(BranenorDevice device, CancellationToken ct);

    Task<string> AddActionRuleAsync(BranenorDevice device, NewActionRule newActionRule, CancellationToken ct);

    Task<IList<ActionRule>> GetActionRulesAsync(BranenorDevice device, CancellationToken ct);

    Task RemoveActionRuleAsync(BranenorDevice device, string ruleId, CancellationToken ct);
}
