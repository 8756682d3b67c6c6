/*
 * Assembles a call service client by stacking a JSON CGI client on a CGI transport, a request
 * builder and a response parser, all newly built on each Provide call. The single encoding
 * argument goes to the JSON CGI client and into the transport factory, where the captured value is
 * used rather than the factory's own parameter.
 */
using System;
using System.Text;

using IxtaLin.Cgi;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.Cgi.JsonCgi.Private;
using IxtaLin.CallService.Private;
using IxtaLin.Common;
using IxtaLin.Common.Private;
using IxtaLin.Common.Net.Private;
using IxtaLin.BranenorRequestPolicy.Private;

namespace IxtaLin.CallService
{
    public static class CallServiceClientProvider
    {
        /// <summary>
        /// Each call builds a fresh object graph with nothing cached or shared between clients, and
        /// a null encoding is passed through unchanged.
        /// </summary>
        public static ICallServiceClient Provide(Encoding encoding = null)
        {
            return new CallServiceClient(GetJsonCgiClient(encoding));
        }

        private static IJsonCgiClient GetJsonCgiClient(Encoding encoding)
        {
            var cgiClient = GetCgiClient(encoding);
            var requestBuilder = GetRequestBuilder();
            var jsonResponseParser = GetJsonResponseParser();

            return new JsonCgiClient(cgiClient, requestBuilder, jsonResponseParser, encoding);
        }

        /// <summary>
        /// Returns a factory instead of a transport, so the JSON CGI client decides when the
        /// transport is created. The lambda's enc argument is never read: both the URL builder and
        /// the transport use the encoding captured from this method's parameter.
        /// </summary>
        private static Func<Encoding, ICgiClient> GetCgiClient(Encoding encoding)
        {
            return new Func<Encoding, ICgiClient>(
                (Encoding enc) => new Cgi.Private.CgiClient(
                    new Func<Encoding, Cgi.Private.ICgiUrlBuilder>(
                        _ => new Cgi.Private.CgiUrlBuilder(encoding)),
                    new BranenorHttpClientExceptionHelper(
                        new WebExceptionHelper(
                            new HttpHeaderParser()),
                        new HttpHeaderParser()),
                    new NoRequestPolicyProvider(),
                    new BranenorHttpClientFactory(
                        new ProviderHttpClientFactory(),
                        new HttpsValidationService()),
                    new HttpsValidationService(),
                    new BranenorHttpRequestMessageFactory(
                        new BranenorUploadHelper(),
                        new DefaultBranenorHeaderProvider()),
                    encoding));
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
