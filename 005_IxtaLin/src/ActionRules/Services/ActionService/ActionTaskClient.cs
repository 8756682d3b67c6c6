/*
 * Exposes asynchronous operations on a device's action templates, action configurations, recipient
 * templates and configurations, and action rules by forwarding to a synchronous per-device action
 * client. Each public method checks its arguments, writes a debug log line, awaits a client from
 * the provider for that device, and passes the matching client call to one of two WithPolicyAsync
 * helpers. A helper builds a request policy for the device, has it execute a delegate that runs
 * the blocking call on the thread pool, and turns any non-fatal failure into the exception
 * produced by the shared web-service exception handler. No state is shared between calls beyond
 * the three injected collaborators.
 */
using Telvonex.Core;
using IxtaLin.ActionRules.Private;
using IxtaLin.Common;
using IxtaLin.Common.Asynchronous;
using IxtaLin.Common.WebServices;
using IxtaLin.BranenorRequestPolicy;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace IxtaLin.ActionRules.Services.ActionService
{
	internal class ActionTaskClient : IActionClient
	{
		/// <summary>
		/// Supplies the ActionClient for a given device; it is asked again on every call rather
		/// than the client being kept here.
		/// </summary>
		private readonly ActionClientProvider actionClientProvider;
		private readonly IBranenorRequestPolicyProvider branenorRequestPolicyProvider;
		private readonly IWebServiceUtilities webServiceUtilities;
		/// <summary>
		/// The client provider must be non-null; the policy provider and web-service utilities are
		/// both used on every request through WithPolicyAsync.
		/// </summary>
		public ActionTaskClient(ActionClientProvider actionClientProvider, IBranenorRequestPolicyProvider branenorRequestPolicyProvider, IWebServiceUtilities webServiceUtilities)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(actionClientProvider);
			this.actionClientProvider = actionClientProvider;
			this.branenorRequestPolicyProvider = branenorRequestPolicyProvider;
			this.webServiceUtilities = webServiceUtilities;
		}
		public async Task<IList<ActionTemplate>> GetActionTemplatesAsync(BranenorDevice device, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Logging.Log.Debug($"{"GetActionTemplates"} {device}");
			// The client is fetched before the policy runs, so a failure here is not passed
			// through the policy or the exception handler.
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			// The lambda defers the blocking call so that it runs inside WithPolicyAsync, under
			// the device's request policy.
			return await WithPolicyAsync(() => client.GetActionTemplates(), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task<string> AddActionConfigurationAsync(BranenorDevice device, NewActionConfiguration newActionConfiguration, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(newActionConfiguration);
			Telvonex.Core.Logging.Log.Debug($"{"AddActionConfiguration"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.AddActionConfiguration(newActionConfiguration), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task RemoveActionConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(configurationId);
			Telvonex.Core.Logging.Log.Debug($"{"RemoveActionConfiguration"} {device} {configurationId}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			// A statement delegate with no return value selects the non-generic WithPolicyAsync
			// overload, since removal yields nothing to return.
			await WithPolicyAsync(delegate
			{
				client.RemoveActionConfiguration(configurationId);
			}, device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task<IList<ActionConfiguration>> GetActionConfigurationsAsync(BranenorDevice device, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Logging.Log.Debug($"{"GetActionConfigurations"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.GetActionConfigurations(), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task<IList<RecipientTemplate>> GetRecipientTemplatesAsync(BranenorDevice device, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Logging.Log.Debug($"{"GetRecipientTemplates"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.GetRecipientTemplates(), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task<string> AddRecipientConfigurationAsync(BranenorDevice device, NewRecipientConfiguration newRecipientConfiguration, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(newRecipientConfiguration);
			Telvonex.Core.Logging.Log.Debug($"{"AddRecipientConfiguration"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.AddRecipientConfiguration(newRecipientConfiguration), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task RemoveRecipientConfigurationAsync(BranenorDevice device, string configurationId, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(configurationId);
			Telvonex.Core.Logging.Log.Debug($"{"RemoveRecipientConfiguration"} {device} {configurationId}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			await WithPolicyAsync(delegate
			{
				client.RemoveRecipientConfiguration(configurationId);
			}, device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task<IList<RecipientConfiguration>> GetRecipientConfigurationsAsync(BranenorDevice device, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Logging.Log.Debug($"{"GetRecipientConfigurations"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.GetRecipientConfigurations(), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		/// <summary>
		/// Returns the string produced by the client's AddActionRule, passed back unchanged through
		/// the policy.
		/// </summary>
		public async Task<string> AddActionRuleAsync(BranenorDevice device, NewActionRule newActionRule, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(newActionRule);
			Telvonex.Core.Logging.Log.Debug($"{"AddActionRule"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.AddActionRule(newActionRule), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task<IList<ActionRule>> GetActionRulesAsync(BranenorDevice device, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Logging.Log.Debug($"{"GetActionRules"} {device}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			return await WithPolicyAsync(() => client.GetActionRules(), device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		public async Task RemoveActionRuleAsync(BranenorDevice device, string ruleId, CancellationToken ct)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(ruleId);
			Telvonex.Core.Logging.Log.Debug($"{"RemoveActionRule"} {device} {ruleId}");
			ActionClient client = (await actionClientProvider.ProvideAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false));
			await WithPolicyAsync(delegate
			{
				client.RemoveActionRule(ruleId);
			}, device, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		/// <summary>
		/// Builds a fresh request policy for the device on each call, then runs the work through it
		/// together with the device's endpoint URI.
		/// </summary>
		private async Task WithPolicyAsync(System.Action action, BranenorDevice device, CancellationToken ct)
		{
			await (await branenorRequestPolicyProvider.CreateRequestPolicyAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false)).ExecuteAsync(async delegate
			{
				try
				{
					// Task.Run moves the synchronous client call off the calling thread; the token
					// can stop it only before it starts, not while the call is running.
					await Task.Run(action, ct);
				}
				catch (Exception ex) when (ex.IsNotFatal())
				{
					// Only non-fatal exceptions reach here; fatal ones skip this handler and
					// propagate unchanged. The message is logged before the exception is replaced.
					Telvonex.Core.Logging.Log.Debug($"Exception: {ex.Message}");
					// The handler receives the original exception, device and token and returns
					// the exception to throw, so callers see its translation rather than the raw
					// client error.
					throw BranenorWebServiceExceptionHandler.InterpretAndModifyException(ex, device, ct);
				}
			}, webServiceUtilities.CreateEndpoint(device).Uri).ConfigureAwait(continueOnCapturedContext: false);
		}
		/// <summary>
		/// Same flow as the non-generic overload, but the value returned by func travels back
		/// through Task.Run and the policy's ExecuteAsync to the caller.
		/// </summary>
		private async Task<T> WithPolicyAsync<T>(Func<T> func, BranenorDevice device, CancellationToken ct)
		{
			return await (await branenorRequestPolicyProvider.CreateRequestPolicyAsync(device, ct).ConfigureAwait(continueOnCapturedContext: false)).ExecuteAsync(async delegate
			{
				try
				{
					// Awaiting inside the try lets exceptions from func surface here, where they
					// are caught before leaving the policy delegate.
					return await Task.Run(func, ct);
				}
				catch (Exception ex) when (ex.IsNotFatal())
				{
					Telvonex.Core.Logging.Log.Debug($"Exception: {ex.Message}");
					// The translated exception leaves the delegate, so the policy's ExecuteAsync
					// receives it before the caller does.
					throw BranenorWebServiceExceptionHandler.InterpretAndModifyException(ex, device, ct);
				}
			}, webServiceUtilities.CreateEndpoint(device).Uri).ConfigureAwait(continueOnCapturedContext: false);
		}
	}
}
