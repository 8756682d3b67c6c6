namespace IxtaLin.ActionRules.Private.ActionService
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Threading;

    /// <summary>
    /// <para>The <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionTaskClient"/> class.</para>
    /// <para>This is the task-based proxy used to communicate with the action service.</para>
    /// </summary>
    internal class ActionTaskClient : IActionClient
    {
        /// <summary>
        /// Supplies the per-device proxy handed to each call as the client factory, so no proxy is
        /// held between calls.
        /// </summary>
        private readonly ActionClientProvider actionClientProvider;
        /// <summary>
        /// Runs each proxy call against a device and honours the cancellation token; the
        /// constructor does not check it for null, so a null handler only fails on the first call.
        /// </summary>
        private readonly IAsyncCallHandler asyncCallHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionTaskClient"/> class.
        /// </summary>
        /// <param name = "actionClientProvider">The action client provider.</param> 
        /// <param name = "asyncCallHandler">The async call handler.</param> 
        /// <exception cref="T:System.ArgumentNullException"><c>actionClientProvider</c> is null.</exception> 
        public ActionTaskClient(ActionClientProvider actionClientProvider, IAsyncCallHandler asyncCallHandler)
        {
            // Only the provider is checked here; the handler is stored as given.
            Parameter.RequiresNotNull(actionClientProvider);

            this.actionClientProvider = actionClientProvider;
            this.asyncCallHandler = asyncCallHandler;
        }

        /// <summary>
        /// Gets the action templates.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public async Task<IList<ActionTemplate>> GetActionTemplatesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The log line uses the proxy method name through nameof, so renaming the proxy method
            // renames the logged operation too.
            Log.Debug($"{nameof(ActionClient.GetActionTemplates)} {device}");

            // The proxy returns an array, which is returned as the IList result. If the response
            // carries no templates the list may be null rather than empty, since nothing here
            // replaces it.
            return await this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.GetActionTemplates();
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Adds the action configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="newActionConfiguration">New action configuration.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public async Task<AddActionConfigurationResponse> AddActionConfigurationAsync(BranenorDevice device, NewActionConfiguration newActionConfiguration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The configuration object is passed to the proxy as is; only its reference is
            // checked, not its contents.
            Parameter.RequiresNotNull(newActionConfiguration);
            Log.Debug($"{nameof(ActionClient.AddActionConfiguration)} {device}");

            // The handler returns the configuration ID string from the proxy, and this wraps that
            // ID in a new response object. The other add methods return the bare ID string
            // instead.
            return new AddActionConfigurationResponse(
                await this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.AddActionConfiguration(newActionConfiguration);
                },
                this.actionClientProvider.Provide,
                ct));
        }

        /// <summary>
        /// Removes the action configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="configurationId">Configuration ID.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public Task RemoveActionConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The ID is only checked for null, so an empty string is still sent to the device.
            Parameter.RequiresNotNull(configurationId);
            // Remove calls log the ID as well as the device, while add calls log only the device,
            // so new configuration contents never reach the debug log.
            Log.Debug($"{nameof(ActionClient.RemoveActionConfiguration)} {device} {configurationId}");

            // This is not awaited, so a check that fails above throws at once, before any task is
            // returned. A failure inside the call surfaces only through the returned task.
            return this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    // The lambda returns nothing, so the handler's overload without a result is
                    // used, and the empty response from the device is discarded.
                    client.RemoveActionConfiguration(configurationId);
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Gets the action configurations.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public async Task<IList<ActionConfiguration>> GetActionConfigurationsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(ActionClient.GetActionConfigurations)} {device}");

            // Awaiting here converts the proxy's array to the IList result type; the result is
            // neither copied nor filtered.
            return await this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.GetActionConfigurations();
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Gets the recipient templates.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public async Task<IList<RecipientTemplate>> GetRecipientTemplatesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(ActionClient.GetRecipientTemplates)} {device}");

            return await this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.GetRecipientTemplates();
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Adds the recipient configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="newRecipientConfiguration">New recipient configuration.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public Task<string> AddRecipientConfigurationAsync(BranenorDevice device, NewRecipientConfiguration newRecipientConfiguration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(newRecipientConfiguration);
            Log.Debug($"{nameof(ActionClient.AddRecipientConfiguration)} {device}");

            // The ID the device assigns to the new recipient configuration is passed back
            // unchanged, with no check for null or empty.
            return this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.AddRecipientConfiguration(newRecipientConfiguration);
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Removes the recipient configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="configurationId">Configuration ID.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public Task RemoveRecipientConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(configurationId);
            Log.Debug($"{nameof(ActionClient.RemoveRecipientConfiguration)} {device} {configurationId}");

            return this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    client.RemoveRecipientConfiguration(configurationId);
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Gets the recipient configurations.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public async Task<IList<RecipientConfiguration>> GetRecipientConfigurationsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(ActionClient.GetRecipientConfigurations)} {device}");

            return await this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.GetRecipientConfigurations();
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Adds the action rule.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="newActionRule">New action rule.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public Task<string> AddActionRuleAsync(BranenorDevice device, NewActionRule newActionRule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(newActionRule);
            Log.Debug($"{nameof(ActionClient.AddActionRule)} {device}");

            // The returned task yields the rule ID chosen by the device; keep it, because removing
            // the rule needs that ID.
            return this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.AddActionRule(newActionRule);
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Gets the action rules.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public async Task<IList<ActionRule>> GetActionRulesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(ActionClient.GetActionRules)} {device}");

            return await this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    return client.GetActionRules();
                },
                this.actionClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Removes the action rule.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ruleId">Rule ID.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// Returns a <see cref="Task"/>.
        /// </returns>
        public Task RemoveActionRuleAsync(BranenorDevice device, string ruleId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(ruleId);
            Log.Debug($"{nameof(ActionClient.RemoveActionRule)} {device} {ruleId}");

            // Removing a rule that is absent on the device is reported however the handler reports
            // a device fault; nothing is caught here.
            return this.asyncCallHandler.CallAsync(
                device,
                client =>
                {
                    client.RemoveActionRule(ruleId);
                },
                this.actionClientProvider.Provide,
                ct);
        }
    }
}
