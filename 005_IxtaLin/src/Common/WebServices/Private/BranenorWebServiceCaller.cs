/*
 * CallAsync fetches the device's default headers once and then hands IAsyncCallHandler two
 * functions: a factory that builds a ServiceClient for a device, and the caller's function applied
 * to that client's port. The factory captures the headers, so every client the handler builds
 * during one call carries the same set. The Action overload wraps its action into a function that
 * returns null and reuses the same path.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.ActionRules.Private;
using IxtaLin.Common.Net;
using IxtaLin.Threading;

namespace IxtaLin.Common.WebServices.Private
{
    /// <summary>
    /// Opens a channel for the port type <typeparamref name="T"/> at the device's web service endpoint,
    /// with its binding, credentials and default headers, and runs the call through the
    /// <see cref="IAsyncCallHandler"/> (request policy, cancellation and the part's exceptions).
    /// </summary>
    internal class BranenorWebServiceCaller<T> : IBranenorWebServiceCaller<T>
        where T : class
    {
        private readonly IAsyncCallHandler asyncCallHandler;
        private readonly IBindingConfiguration bindingConfiguration;
        private readonly IWebServiceUtilities webServiceUtilities;
        private readonly IHeaderProvider headerProvider;

        public BranenorWebServiceCaller(IAsyncCallHandler asyncCallHandler, IBindingConfiguration bindingConfiguration,
                                        IWebServiceUtilities webServiceUtilities, IHeaderProvider headerProvider)
        {
            this.asyncCallHandler = asyncCallHandler;
            this.bindingConfiguration = bindingConfiguration;
            this.webServiceUtilities = webServiceUtilities;
            this.headerProvider = headerProvider;
        }

        public async Task<TResult> CallAsync<TResult>(Func<T, TResult> function, BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(function, nameof(function));
            Parameter.RequiresNotNull(device, nameof(device));

            // The endpoint URI is computed here only to ask for headers; CreateClient computes the
            // endpoint again for the client itself.
            var headers = await this.headerProvider.GetHeadersAsync(device, this.webServiceUtilities.CreateEndpoint(device).Uri, ct);
            // The factory uses the device the handler passes in as d, not the outer variable.
            return await this.asyncCallHandler.CallAsync<TResult, ServiceClient>(
                device, client => function(client.Port), d => this.CreateClient(d, headers), ct);
        }

        public Task CallAsync(Action<T> action, BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(action, nameof(action));
            // The null result is discarded, and the returned Task<object> is handed back as a
            // plain Task.
            return this.CallAsync<object>(port =>
                                          {
                                              action(port);
                                              return null;
                                          }, device, ct);
        }

        private ServiceClient CreateClient(BranenorDevice device, IReadOnlyDictionary<string, string> headers)
        {
            var client = new ServiceClient(this.bindingConfiguration.CreateBinding(device), this.webServiceUtilities.CreateEndpoint(device));
            // Null headers add no header behavior; otherwise HeaderEndpointBehavior is added
            // before the client is returned for use.
            if (headers != null)
            {
                client.Endpoint.EndpointBehaviors.Add(new HeaderEndpointBehavior(headers));
            }

            // Credentials are copied from the device after the binding is built, and only if the
            // device has any.
            this.bindingConfiguration.ApplyTo(client.ClientCredentials, device);
            return client;
        }

        internal sealed class ServiceClient : ClientBase<T>
        {
            public ServiceClient(Binding binding, EndpointAddress remoteAddress)
                : base(binding, remoteAddress)
            {
            }

            /// <summary>
            /// Exposes ClientBase's protected Channel so the caller's function can invoke the
            /// operations of T.
            /// </summary>
            public T Port => this.Channel;
        }
    }
}
