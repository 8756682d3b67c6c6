/*
 * Builds a configured ActionClient for one device. It creates the endpoint, binding, headers,
 * credentials and HTTP message handler behavior in turn, then hands the client to the caller, who
 * owns it from then on.
 */
namespace IxtaLin.ActionRules.Private
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.ActionRules.Services.ActionService;
    using IxtaLin.Common.Net;
    using IxtaLin.Common.WebServices;

    internal class ActionClientProvider
    {
        private readonly IBindingConfiguration bindingConfiguration;

        private readonly IWebServiceUtilities webServiceUtilities;

        private readonly IHeaderProvider headerProvider;

        private readonly IEndpointBehaviorHelper endpointBehaviorHelper;

        public ActionClientProvider(
            IBindingConfiguration bindingConfiguration,
            IWebServiceUtilities webServiceUtilities,
            IHeaderProvider headerProvider,
            IEndpointBehaviorHelper endpointBehaviorHelper)
        {
            Parameter.RequiresNotNull(bindingConfiguration);

            this.bindingConfiguration = bindingConfiguration;
            this.webServiceUtilities = webServiceUtilities;
            this.headerProvider = headerProvider;
            this.endpointBehaviorHelper = endpointBehaviorHelper;
        }

        public async Task<ActionClient> ProvideAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // Holds the client while it is still being set up. The finally block closes it only if
            // a later step throws before ownership passes to the caller.
            ActionClient channel = null;
            try
            {
                var endpointAddress = this.webServiceUtilities.CreateEndpoint(device);
                channel = new ActionClient(
                    this.bindingConfiguration.CreateBinding(device),
                    endpointAddress);
                // Headers are looked up for the same endpoint URI the client was built with, so
                // both values come from one CreateEndpoint result.
                var headers = await this.headerProvider.GetHeadersAsync(device, endpointAddress.Uri, ct);
                channel.Endpoint.EndpointBehaviors.Add(new HeaderEndpointBehavior(headers));
                this.bindingConfiguration.ApplyTo(channel.ClientCredentials, device);
                await this.endpointBehaviorHelper
                    .AddHttpMessageHandlerBehaviorAsync(device, endpointAddress.Uri, channel)
                    .ConfigureAwait(false);

                var result = channel;
                // Clearing the local before returning hands the client to the caller; without it
                // the finally block would close the client being returned.
                channel = null;
                return result;
            }
            finally
            {
                if (channel != null)
                {
                    // Reached only when a step threw after the client was created, so the
                    // half-configured client is closed before the exception leaves the method.
                    await channel.CloseAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
