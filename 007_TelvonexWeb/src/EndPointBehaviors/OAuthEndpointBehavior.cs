/*
 * Endpoint behavior that adds OAuth signing to a client endpoint by registering an
 * OAuthMessageInspector built from the given signature request. The dispatch, binding and
 * validation hooks are empty, so it affects only the client side.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.EndPointBehaviors
{
    internal class OAuthEndpointBehavior : IEndpointBehavior
    {
        private readonly SignatureRequest signatureRequest;

        public OAuthEndpointBehavior(SignatureRequest signatureRequest)
        {
            this.signatureRequest = signatureRequest;
        }

        /// <summary>
        /// The one SignatureRequest is shared by every message sent through this endpoint, so all
        /// calls use the signing data captured when the client was provided.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(new OAuthMessageInspector(signatureRequest));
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
