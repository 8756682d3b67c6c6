/*
 * Client message inspector that puts an OAuth Authorization header, taken from the signature
 * request, on each outgoing HTTP request that lacks one.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.EndPointBehaviors
{
    internal class OAuthMessageInspector : IClientMessageInspector
    {
        private const string Authorization = "Authorization";
        private readonly SignatureRequest signatureRequest;

        public OAuthMessageInspector(SignatureRequest signatureRequest)
        {
            this.signatureRequest = signatureRequest;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            object requestMessage;
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out requestMessage))
            {
                var httpRequestMessageProperty = requestMessage as HttpRequestMessageProperty;
                // An Authorization header that is already present is kept. GetAuthorizationHeader
                // is called only when the header is missing or blank, so a header set explicitly
                // for a call overrides the stored signature.
                if (string.IsNullOrWhiteSpace(httpRequestMessageProperty.Headers[Authorization]))
                {
                    httpRequestMessageProperty.Headers[Authorization] = signatureRequest.GetAuthorizationHeader();
                }
            }
            else
            {
                // With no existing HTTP request property, one is created that holds just the
                // Authorization header, so the transport still sends it.
                var httpRequestMessageProperty = new HttpRequestMessageProperty();
                httpRequestMessageProperty.Headers.Add(Authorization, signatureRequest.GetAuthorizationHeader());
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestMessageProperty);
            }

            // Returns null because no state is carried over to AfterReceiveReply.
            return null;
        }

        public virtual void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
