using System;
using System.ServiceModel;
using Telvonex.Web.BindingConfiguration;
using Telvonex.Web.EndPointBehaviors;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Telvonex.Web.WebService;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// An internal class providing new instances of the site web service.
    /// <para/>
    /// This class is used by the network layer in <see cref="SiteClient"/>  
    /// </summary>
    internal class SiteServiceClientProvider : ISiteServiceClientProvider
    {
        private readonly IBindingConfiguration bindingConfiguration;
        private readonly ISigningService signingService;
        private readonly ITelvonexWebServiceHostsService telvonexWebServiceHostsService;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;

        /// <summary>
        /// Creates a new instance of <see cref="SiteServiceClientProvider"/>
        /// </summary>
        /// <param name="bindingConfiguration">the binding configuration.</param>
        /// <param name="signingService">the signing service.</param>
        /// <param name="telvonexWebServiceHostsService">the telvonex web service hosts service.</param>
        /// <param name="webUserAgentConfiguration">the user agent configuration.</param>
        public SiteServiceClientProvider(
            IBindingConfiguration bindingConfiguration,
            ISigningService signingService,
            ITelvonexWebServiceHostsService telvonexWebServiceHostsService, 
            IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.bindingConfiguration = bindingConfiguration;
            this.signingService = signingService;
            this.telvonexWebServiceHostsService = telvonexWebServiceHostsService;
            this.webUserAgentConfiguration = webUserAgentConfiguration;
        }

        /// <summary>
        /// Provides an instance of <see cref="WebService.SiteServiceClient"/>
        /// </summary>
        /// <param name="credentials">the token credentials.</param>
        /// <returns>an instance of <see cref="WebService.SiteServiceClient"/></returns>
        public WebService.SiteServiceClient Provide(TokenCredentials credentials)
        {
            // Ownership handoff. The variable is cleared only after full setup, so finally closes
            // the client only when setup threw. On success the caller owns it and must close it.
            WebService.SiteServiceClient siteServiceClient = null;
            try
            {
                var endpoint = new Uri(
                    telvonexWebServiceHostsService.GetTelvonexSoapWebServiceHost(),
                    "/ws/acc/server_site.php");

                // The request is signed for POST on this exact endpoint. The address below uses
                // the same Uri, so both must change together.
                var signingRequest = signingService.CreateSigningRequest(
                    System.Net.Http.HttpMethod.Post,
                    endpoint,
                    credentials.ClientCredentials,
                    credentials);

                var endPointAddress = new EndpointAddress(endpoint);

                siteServiceClient = new WebService.SiteServiceClient(bindingConfiguration.Binding, endPointAddress);
                // WCF needs endpoint behaviors added before the client opens, so they are attached
                // before it is returned.
                siteServiceClient.Endpoint.EndpointBehaviors.Add(new OAuthEndpointBehavior(signingRequest));
                siteServiceClient.Endpoint.EndpointBehaviors.Add(new UserAgentHeaderEndpointBehavior(webUserAgentConfiguration));
                var result = siteServiceClient;
                siteServiceClient = null;
                return result;
            }
            finally
            {
                siteServiceClient?.Close();
            }
        }
    }
}
