/*
 * Adapts a framework HttpListenerContext to IHttpListenerContext, exposing selected request and
 * response values as read-only properties that read the wrapped context on each access.
 */
using System;
using System.Net;

namespace Telvonex.Remoting.Private.Common.Net.Http
{
    public class HttpListenerContextWrapper : IHttpListenerContext
    {
        private readonly HttpListenerContext httpListenerContext;

        public HttpListenerContextWrapper(HttpListenerContext httpListenerContext)
        {
            this.httpListenerContext = httpListenerContext;
        }

        /// <summary>
        /// The cast throws InvalidCastException if Request.Headers is not a WebHeaderCollection.
        /// </summary>
        public WebHeaderCollection RequestHeaders => (WebHeaderCollection)httpListenerContext.Request.Headers;

        public Uri RequestUri => httpListenerContext.Request.Url;

        public string RequestMethod => httpListenerContext.Request.HttpMethod;

        public Version RequestProtocolVersion => httpListenerContext.Request.ProtocolVersion;

        public long RequestContentLengthInBytes => httpListenerContext.Request.ContentLength64;

        public int ResponseStatusCode => httpListenerContext.Response.StatusCode;

        public long ResponseContentLengthInBytes => httpListenerContext.Response.ContentLength64;
    }
}
