/*
 * A WCF endpoint behavior that acts only on the client side. It registers a message inspector that
 * adds an HTTP User-Agent header to each outgoing request, using the value from the configuration
 * it was built with. The validation, binding-parameter and dispatch hooks do nothing.
 */
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IxtaLin.Common.Net;

namespace IxtaLin.ActionRules.Private
{
    internal class UserAgentHeaderEndpointBehavior : IEndpointBehavior
    {
        private readonly IBranenorUserAgentConfiguration branenorUserAgentConfiguration;

        public UserAgentHeaderEndpointBehavior(IBranenorUserAgentConfiguration branenorUserAgentConfiguration)
        {
            this.branenorUserAgentConfiguration = branenorUserAgentConfiguration;
        }

        public void Validate(ServiceEndpoint endpoint) { }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each client runtime gets its own inspector, and all of them share this behavior's
            // configuration object.
            clientRuntime.ClientMessageInspectors.Add(new UserAgentHeaderMessageInspector(branenorUserAgentConfiguration));
        }

        private class UserAgentHeaderMessageInspector : IClientMessageInspector
        {
            private readonly IBranenorUserAgentConfiguration branenorUserAgentConfiguration;

            public UserAgentHeaderMessageInspector(IBranenorUserAgentConfiguration branenorUserAgentConfiguration)
            {
                this.branenorUserAgentConfiguration = branenorUserAgentConfiguration;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // An HTTP request property already on the message is reused, so headers that were
                // set earlier are kept.
                if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out var httpMessageProperty))
                {
                    httpMessageProperty = new HttpRequestMessageProperty();

                    request.Properties[HttpRequestMessageProperty.Name] = httpMessageProperty;
                }

                // If that property name holds an object of some other type, the header is not
                // added.
                if (httpMessageProperty is HttpRequestMessageProperty httpRequestMessageProperty)
                {
                    httpRequestMessageProperty.Headers.Add(HttpRequestHeader.UserAgent, branenorUserAgentConfiguration.GetUserAgent());
                }

                // No correlation state is needed because AfterReceiveReply does nothing.
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState) { }
        }
    }
}
