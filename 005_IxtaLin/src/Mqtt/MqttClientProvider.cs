/*
 * Builds the public MQTT client by wiring a JSON CGI client over a plain CGI client, a request
 * builder and a JSON response parser, all created fresh on every Provide call. The caller's
 * encoding flows unchanged into the JSON CGI client, the CGI client and its URL builder, so one
 * value governs how CGI parameters are encoded throughout. No instance is cached or shared between
 * calls.
 */
namespace IxtaLin.Mqtt
{
    using System;
    using System.Text;
    using IxtaLin.Cgi;
    using IxtaLin.Cgi.JsonCgi;
    using IxtaLin.Cgi.JsonCgi.Private;
    using IxtaLin.Cgi.Private;
    using IxtaLin.Common;
    using IxtaLin.Common.Net.Private;
    using IxtaLin.Common.Private;
    using IxtaLin.Http.Request;
    using IxtaLin.Mqtt.Private;
    using IxtaLin.BranenorRequestPolicy.Private;

    /// <summary>
    /// Provide a Mqtt client.
    /// </summary>
    public static class MqttClientProvider
    {
        /// <summary>
        /// Provides a Mqtt client for use on client side.
        /// </summary>
        /// <param name="encoding">The encoding to use for Cgi parameters on a Branenor device.</param>
        /// <returns>A <see cref="MqttClient"/> used for control of Mqtt client.</returns>
        public static IMqttClient Provide(Encoding encoding = null)
        {
            // Each call returns an independent client with its own dependency chain, so callers
            // that want reuse must keep the returned instance.
            return new MqttClient(
               GetJsonCgiClient(encoding));
        }

        private static IJsonCgiClient GetJsonCgiClient(Encoding encoding)
        {
            return new JsonCgiClient(
                GetCgiClient(encoding),
                GetRequestBuilder(),
                GetJsonResponseParser(),
                encoding);
        }

        /// <summary>
        /// Returns a factory rather than a client, so the JSON CGI client decides when a CGI client
        /// is made; each invocation builds a new CgiClient whose URL builder and client both use
        /// the encoding captured from Provide.
        /// </summary>
        private static Func<Encoding, ICgiClient> GetCgiClient(Encoding encoding)
        {
            return (Encoding enc) =>
            {
                return new CgiClient(
                    _ =>
                    {
                        return new CgiUrlBuilder(
                            encoding);
                    },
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
                    encoding);
            };
        }

        private static IWebExceptionHelper GetExceptionHelper()
        {
            return new WebExceptionHelper(
                new HttpHeaderParser());
        }

        private static IRequestBuilder GetRequestBuilder()
        {
            return new RequestBuilder();
        }

        private static IResponseParser GetJsonResponseParser()
        {
            return new IxtaLin.Cgi.JsonCgi.Private.ResponseParser();
        }
    }
}
