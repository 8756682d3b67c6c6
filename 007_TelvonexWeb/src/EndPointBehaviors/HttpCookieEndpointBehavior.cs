/*
 * Endpoint behavior that puts a fixed cookie on outgoing client requests by registering an
 * HttpCookieMessageInspector. The constructor rejects a null or blank cookie, and the service-side
 * hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Telvonex.Core.Contracts;

namespace Telvonex.Web.EndPointBehaviors
{
    public class HttpCookieEndpointBehavior : IEndpointBehavior
    {
        private readonly string cookie;

        public HttpCookieEndpointBehavior(string cookie)
        {
            Parameter.RequiresNotNullOrWhiteSpace(cookie);
            this.cookie = cookie;
        }

        /// <summary>
        /// Requests through this endpoint pass through the added inspector, which carries the
        /// cookie captured at construction.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(new HttpCookieMessageInspector(cookie));
        }

        public virtual void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public virtual void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public virtual void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
