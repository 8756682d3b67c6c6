/*
 * A WebClient that sets a fixed User-Agent on every request it creates.
 */
using System;
using System.Net;

namespace IxtaLin.Common.Net.Private
{
    internal class CustomUserAgentWebClient : WebClient
    {
        private readonly string userAgent;

        public CustomUserAgentWebClient(string userAgent)
        {
            this.userAgent = userAgent;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // The cast expects an HTTP or HTTPS address; any other scheme yields a request that is
            // not an HttpWebRequest, and the cast throws.
            var webRequest = (HttpWebRequest) base.GetWebRequest(address);
            webRequest.UserAgent = userAgent;

            return webRequest;
        }
    }
}
