/*
 * A WCF endpoint behavior that adds a fixed set of HTTP headers to every outgoing client request.
 * Only ApplyClientBehavior does any work. It registers a message inspector that holds the same
 * header sequence. Just before each send, that inspector writes the headers into the message's
 * HTTP request property.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    internal class HeaderEndpointBehavior : IEndpointBehavior
    {
        /// <summary>
        /// This sequence is enumerated once per outgoing request, so a lazily computed sequence is
        /// re-evaluated on every call.
        /// </summary>
        private readonly IEnumerable<KeyValuePair<string, string>> headers;

        public HeaderEndpointBehavior(IEnumerable<KeyValuePair<string, string>> headers)
        {
            this.headers = headers;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(new HeaderMessageInspector(headers));
        }

        private class HeaderMessageInspector : IClientMessageInspector
        {
            private readonly IEnumerable<KeyValuePair<string, string>> headers;

            public HeaderMessageInspector(IEnumerable<KeyValuePair<string, string>> headers)
            {
                this.headers = headers;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // Reuses an HTTP property that another component may already have attached, and
                // creates and attaches one only when none exists, so earlier headers are kept.
                if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out var httpRequestProperty))
                {
                    httpRequestProperty = new HttpRequestMessageProperty();
                    request.Properties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                }

                if (httpRequestProperty is HttpRequestMessageProperty property)
                {
                    foreach (var header in this.headers)
                    {
                        // Indexer assignment replaces any header with the same name instead of
                        // adding a duplicate.
                        property.Headers[header.Key] = header.Value;
                    }
                }

                // No correlation state is needed, so AfterReceiveReply receives null.
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }
        }
    }
}
