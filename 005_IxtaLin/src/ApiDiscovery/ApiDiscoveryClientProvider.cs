/*
 * Builds an API discovery client by wrapping a JsonCgiClient in an ApiDiscoveryClient. The
 * JsonCgiClient is put together from a factory for CGI clients, a RequestBuilder and a
 * ResponseParser. The optional encoding may be null and is passed down unchanged. Each call to
 * Provide builds a new object graph, and nothing is cached or shared between calls.
 */
using IxtaLin.Cgi.Private;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.Cgi.JsonCgi.Private;
using System;
using IxtaLin.ApiDiscovery.Private;
using IxtaLin.Common.Net.Private;
using IxtaLin.Common;
using IxtaLin.Common.Private;
using IxtaLin.BranenorRequestPolicy.Private;
using IxtaLin.Cgi;
using System.Text;

namespace IxtaLin.ApiDiscovery
{
    /// <summary>
    /// Provider class for <see cref="IApiDiscoveryClient"/>.
    /// </summary>
    public static class ApiDiscoveryClientProvider
    {
        /// <summary>
        /// Instantiates a <see cref="IApiDiscoveryClient"/> that can be used to communicate with BRANENOR API Discovery API.
        /// </summary>
        /// <returns>A <see cref="IApiDiscoveryClient"/>.</returns>
        public static IApiDiscoveryClient Provide(Encoding encoding = null)
        {
            var client = new ApiDiscoveryClient(GetJsonCgiClient(encoding));
            return client;
        }

        private static IJsonCgiClient GetJsonCgiClient(Encoding encoding)
        {
            // The encoding goes to the JSON client directly and is also captured by the CGI client
            // factory, so both layers see the same value, including null.
            var client = new JsonCgiClient(
                GetCgiClient(encoding),
                GetRequestBuilder(),
                GetJsonResponseParser(), encoding);

            return client;
        }

        private static Func<Encoding, ICgiClient> GetCgiClient(Encoding encoding)
        {
            // Each time this factory is invoked it builds a new CgiClient with its own exception
            // helper, HTTP client factory, HTTPS validation service and request message factory.
            // The URL builder and the client both use the encoding captured from Provide.
            return enc => new CgiClient(
                _ => new CgiUrlBuilder(encoding),
                new BranenorHttpClientExceptionHelper(new WebExceptionHelper(new HttpHeaderParser()), new HttpHeaderParser()),
                new NoRequestPolicyProvider(),
                new BranenorHttpClientFactory(new ProviderHttpClientFactory(), new HttpsValidationService()),
                new HttpsValidationService(),
                new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()),
                encoding);
        }

        private static IWebExceptionHelper GetExceptionHelper()
        {
            return new WebExceptionHelper(new HttpHeaderParser());
        }

        private static IRequestBuilder GetRequestBuilder()
        {
            return new RequestBuilder();
        }

        private static IResponseParser GetJsonResponseParser()
        {
            return new ResponseParser();
        }
    }
}
