using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;
using System.Net.Http;
using IxtaLin.ActionRules.Private.ActionRuleImplementation;

namespace IxtaLin.ActionRules.Private.ActionService
{
    /// <summary>
    /// Interface containing all the functions that need to be mocked for unit testing of the <see cref="ActionClient"/> class
    /// </summary>
    internal interface IActionClient
    {
        /// <summary>
        /// Obtains all available action template configurations which are supported by the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Questioned value</returns>
        Task<IList<ActionTemplate>> GetActionTemplatesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Configure an action to be executed when an action rule is triggered.
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="newActionConfiguration">Provides information about the configuration to be created</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Questioned value</returns>
        Task<AddActionConfigurationResponse> AddActionConfigurationAsync(BranenorDevice device, NewActionConfiguration newActionConfiguration, CancellationToken ct);

        /// <summary>
        /// Removes the configuration of the action from the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="configurationId">Identifies the action configuration to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task</returns>
        Task RemoveActionConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct);

        /// <summary>
        /// Obtains all existing action configurations on the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Questioned value</returns>
        Task<IList<ActionConfiguration>> GetActionConfigurationsAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Obtains all available recipient templates supported by the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Questioned value</returns>
        Task<IList<RecipientTemplate>> GetRecipientTemplatesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Create a recipient configuration
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="newRecipientConfiguration">Provides information about the configuration to be created</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Questioned value</returns>
        Task<string> AddRecipientConfigurationAsync(BranenorDevice device, NewRecipientConfiguration newRecipientConfiguration, CancellationToken ct);

        /// <summary>
        /// Removes the configuration of the recipient from the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="configurationId">Identifies the recipient configuration to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task</returns>
        Task RemoveRecipientConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct);

        /// <summary>
        /// Obtains all existing recipient configurations on the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Questioned value</returns>
        Task<IList<RecipientConfiguration>> GetRecipientConfigurationsAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Adds a new action rule to the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="newActionRule">The new action rule</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The identifier of the action rule</returns>
        Task<string> AddActionRuleAsync(BranenorDevice device, NewActionRule newActionRule, CancellationToken ct);

        /// <summary>
        /// Obtains the configured action rules of the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The configured action rules from the device</returns>
        Task<IList<ActionRule>> GetActionRulesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Removes the action rule of the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ruleId">Identifies the action rule to remove</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task</returns>
        Task RemoveActionRuleAsync(BranenorDevice device, string ruleId, CancellationToken ct);
    }
}
