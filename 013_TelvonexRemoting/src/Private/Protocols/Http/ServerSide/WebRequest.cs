/*
 * Holds one incoming HTTP request: its URI, method, caller identity, request body as bytes, the
 * stream for the response, and the client endpoint. Only the constructor assigns these values.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Principal;

namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    public class WebRequest
    {
        public WebRequest(Uri uri, string method, IIdentity identity, byte[] requestData, Stream responseStream, IPEndPoint remoteEndPoint)
        {
            Uri = uri;
            Method = method;
            Identity = identity;
            RequestData = requestData;
            ResponseStream = responseStream;
            RemoteEndPoint = remoteEndPoint;
        }

        public Uri Uri { get; private set; }
        public string Method { get; private set; }
        public IIdentity Identity { get; private set; }
        public byte[] RequestData { get; private set; }
        public Stream ResponseStream { get; private set; }
        public IPEndPoint RemoteEndPoint { get; private set; }
    }
}
