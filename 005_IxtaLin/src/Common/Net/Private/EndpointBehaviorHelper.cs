/*
 * Lets the WCF client's HTTP handler leave each server certificate decision to the shared
 * validation service. Both public overloads add the same endpoint behavior, one to a ClientBase
 * and one to a ChannelFactory, and return a completed task without awaiting anything. The behavior
 * acts only through AddBindingParameters, which WCF calls while it builds the channel factory, so
 * it must be on the endpoint before the client or factory opens.
 */
using System;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net.Private
{
    /// <summary>
    /// Hands the WCF client's HTTP handler to the device's certificate check: over HTTPS the server
    /// certificate is accepted or refused by <see cref="IHttpsValidationService"/>.
    /// </summary>
    internal class EndpointBehaviorHelper : IEndpointBehaviorHelper
    {
        private readonly IHttpsValidationService httpsValidationService;

        public EndpointBehaviorHelper(IHttpsValidationService httpsValidationService)
        {
            this.httpsValidationService = httpsValidationService;
        }

        public Task AddHttpMessageHandlerBehaviorAsync<T>(BranenorDevice device, Uri uri, ClientBase<T> actionClient)
            where T : class
        {
            // Each call adds a new behavior instance, so calling this twice on one client adds two
            // behaviors that set the same callback.
            actionClient.Endpoint.EndpointBehaviors.Add(new HttpMessageHandlerBehavior(this.httpsValidationService));
            return Task.CompletedTask;
        }

        public Task AddHttpMessageHandlerBehaviorAsync<T>(BranenorDevice device, Uri uri, ChannelFactory<T> channelFactory)
            where T : class
        {
            channelFactory.Endpoint.EndpointBehaviors.Add(new HttpMessageHandlerBehavior(this.httpsValidationService));
            return Task.CompletedTask;
        }

        private sealed class HttpMessageHandlerBehavior : IEndpointBehavior
        {
            private readonly IHttpsValidationService httpsValidationService;

            public HttpMessageHandlerBehavior(IHttpsValidationService httpsValidationService)
            {
                this.httpsValidationService = httpsValidationService;
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
                // The HTTP transport asks the binding parameters for this factory when it makes its handler.
                bindingParameters.Add(new Func<HttpClientHandler, HttpMessageHandler>(handler =>
                {
                    // All four arguments pass through unchanged, so the service's bool alone
                    // decides whether the TLS handshake goes on; the handler WCF built is returned
                    // as is, not wrapped.
                    handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                        this.httpsValidationService.ValidateCertificate(message, certificate, chain, errors);
                    return handler;
                }));
            }

            /// <summary>
            /// Runtime, dispatch and validation time do nothing; the handler callback is the
            /// behavior's only effect.
            /// </summary>
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }
}
