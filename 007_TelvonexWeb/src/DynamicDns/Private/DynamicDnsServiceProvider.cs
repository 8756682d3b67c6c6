/*
 * Builds a ready-to-use SOAP client for the dynamic DNS service. It forms the endpoint URI from
 * the configured host and asks the signing service for an OAuth signature request for a POST to
 * that URI. That request is attached through an endpoint behavior, so outgoing calls get an
 * Authorization header. The returned client belongs to the caller, who is responsible for closing
 * it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telvonex.Web.BindingConfiguration;
using Telvonex.Web.EndPointBehaviors;
using Telvonex.Web.OAuth;
using Telvonex.Web.WebService;

namespace Telvonex.Web.DynamicDns.Private
{
    internal class DynamicDnsServiceProvider : IDynamicDnsServiceProvider
    {
        private readonly IBindingConfiguration bindingConfiguration;
        private readonly ISigningService signingService;
        private readonly ITelvonexWebServiceHostsService telvonexWebServiceHostsService;

        public DynamicDnsServiceProvider(IBindingConfiguration bindingConfiguration, ISigningService signingService, ITelvonexWebServiceHostsService telvonexWebServiceHostsService)
        {
            this.bindingConfiguration = bindingConfiguration;
            this.signingService = signingService;
            this.telvonexWebServiceHostsService = telvonexWebServiceHostsService;
        }

        public WebService.DynamicDnsServiceClient Provide(TokenCredentials credentials)
        {
            WebService.DynamicDnsServiceClient client = null;
            try
            {
                // The relative path starts with a slash, so it replaces any path in the configured
                // host URI; only the scheme, host and port are kept.
                var uri = new Uri(telvonexWebServiceHostsService.GetTelvonexSoapWebServiceHost(), "/ws/acc/server_dns.php");
                SignatureRequest request = signingService.CreateSigningRequest(System.Net.Http.HttpMethod.Post, uri, credentials.ClientCredentials, credentials);
                var address = new EndpointAddress(uri, new AddressHeader[0]);
                client = new WebService.DynamicDnsServiceClient(bindingConfiguration.Binding, address);
                client.Endpoint.EndpointBehaviors.Add(new OAuthEndpointBehavior(request));
                var returnValue = client;
                // Clearing the local hands ownership to the caller. The finally block then closes
                // the client only if something threw after the client was created.
                client = null;
                return returnValue;
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }
        }
    }
}
