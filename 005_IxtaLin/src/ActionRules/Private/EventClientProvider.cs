/*
 * Builds a configured EventClient for a device. The endpoint address comes from the web-service
 * utilities, and the binding and client credentials come from the binding configuration. Headers
 * fetched for the endpoint's URI are attached as an endpoint behaviour, and the endpoint-behaviour
 * helper adds its HTTP message handler behaviour. The finished client is returned to the caller,
 * who then owns it and is responsible for closing it.
 */
namespace IxtaLin.ActionRules.Private
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.EventService;
    using IxtaLin.Common.Net;
    using IxtaLin.Common.WebServices;
    using System.Threading;
    using System.Threading.Tasks;

    internal class EventClientProvider
    {
        private readonly IBindingConfiguration bindingConfiguration;
        private readonly IWebServiceUtilities webServiceUtilities;
        private readonly IHeaderProvider headerProvider;
        private readonly IEndpointBehaviorHelper endpointBehaviorHelper;

        public EventClientProvider(
            IBindingConfiguration bindingConfiguration,
            IWebServiceUtilities webServiceUtilities,
            IHeaderProvider headerProvider,
            IEndpointBehaviorHelper endpointBehaviorHelper)
        {
            Parameter.RequiresNotNull(bindingConfiguration, nameof(bindingConfiguration));

            this.bindingConfiguration = bindingConfiguration;
            this.webServiceUtilities = webServiceUtilities;
            this.headerProvider = headerProvider;
            this.endpointBehaviorHelper = endpointBehaviorHelper;
        }

        /// <summary>
        /// The synchronous form the call handler takes; it runs on the handler's background task.
        /// </summary>
        public EventClient Provide(BranenorDevice device) => this.ProvideAsync(device, CancellationToken.None).GetAwaiter().GetResult();

        public async Task<EventClient> ProvideAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // This is declared outside the try so that finally can see it. It stays null until the
            // constructor and its initializer, including the awaited header fetch, have completed.
            EventClient eventClient = null;
            try
            {
                var endPointAddress = this.webServiceUtilities.CreateEndpoint(device);
                eventClient = new EventClient(this.bindingConfiguration.CreateBinding(device), endPointAddress)
                {
                    Endpoint =
                    {
                        EndpointBehaviors =
                        {
                            new HeaderEndpointBehavior(await this.headerProvider.GetHeadersAsync(device, endPointAddress.Uri, ct))
                        }
                    }
                };


                // This step runs after construction because the helper is given the client
                // instance itself.
                await this.endpointBehaviorHelper.AddHttpMessageHandlerBehaviorAsync(device, endPointAddress.Uri, eventClient).ConfigureAwait(false);

                this.bindingConfiguration.ApplyTo(eventClient.ClientCredentials, device);

                // Clearing the local hands ownership to the caller, so finally closes the client
                // only when a step after its assignment threw.
                var provider = eventClient;
                eventClient = null; // Prevent being closed in finally
                return provider;
            }
            finally
            {
                if (eventClient != null)
                {
                    await eventClient.CloseAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
