/*
 * Client message inspector that sets the HTTP Cookie header on each outgoing request. It reuses
 * the message's HTTP request property when one is present and creates one otherwise.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Telvonex.Web.EndPointBehaviors
{
    internal class HttpCookieMessageInspector : IClientMessageInspector
    {
        private const string CookieHttpHeader = "Cookie";
        private readonly string cookie;

        public HttpCookieMessageInspector(string cookie)
        {
            this.cookie = cookie;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            object requestMessage;
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out requestMessage))
            {
                var httpRequestMessageProperty = requestMessage as HttpRequestMessageProperty;
                // A cookie already set on the request wins. The stored cookie fills the header
                // only when it is missing or blank.
                if (string.IsNullOrWhiteSpace(httpRequestMessageProperty.Headers[CookieHttpHeader]))
                {
                    httpRequestMessageProperty.Headers[CookieHttpHeader] = cookie;
                }
            }
            else
            {
                // With no HTTP property yet, a new one is created that carries only the Cookie
                // header. It is attached under the standard property name.
                var httpRequestMessageProperty = new HttpRequestMessageProperty();
                httpRequestMessageProperty.Headers.Add(CookieHttpHeader, cookie);
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestMessageProperty);
            }

            // No correlation state is needed, because AfterReceiveReply does nothing with the
            // reply.
            return null;
        }

        public virtual void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
