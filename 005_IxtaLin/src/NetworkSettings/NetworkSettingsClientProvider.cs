/*
 * Builds a network-settings client by hand. Provide wraps a JSON CGI client in
 * NetworkSettingsClient. That JSON CGI client is put together from a CGI client factory, a request
 * builder, a response parser and the caller's encoding. Nothing is cached or shared between calls,
 * so each Provide call builds a new, independent object graph, including separate HttpHeaderParser
 * and HttpsValidationService instances.
 */
using System;
using System.Text;
using IxtaLin.NetworkSettings.Private;
using IxtaLin.Common;
using IxtaLin.Cgi;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.Common.Net.Private;
using IxtaLin.Cgi.JsonCgi.Private;
using IxtaLin.Common.Private;

namespace IxtaLin.NetworkSettings
{ 
        /// <summary>
    /// For internal use only. Helper class that provides a <see cref="INetworkSettingsClient"/>.
    /// </summary>
    public static class NetworkSettingsClientProvider
    {
        /// <summary>
        /// Provides a client than can be used to access the network settings services provided by the devices. 
        /// </summary>
        /// <param name="encoding">Text encoding to use. If null the default encoding is used.</param>
        public static INetworkSettingsClient Provide(Encoding encoding = null)
        {
            // A null encoding is passed on unchanged; choosing a default is left to the classes
            // that receive it.
            return new NetworkSettingsClient(NetworkSettingsClientProvider.GetJsonCgiClient(encoding));
        }

        /// <summary>
        /// The same encoding object goes both into the CGI client factory and straight into
        /// JsonCgiClient.
        /// </summary>
        private static IJsonCgiClient GetJsonCgiClient(Encoding encoding)
        {
            return new JsonCgiClient(
                NetworkSettingsClientProvider.GetCgiClient(encoding),
                NetworkSettingsClientProvider.GetRequestBuilder(),
                NetworkSettingsClientProvider.GetJsonResponseParser(),
                encoding);
        }

        /// <summary>
        /// Returns a factory rather than a built client and leaves JsonCgiClient to call it. Each
        /// call of the factory builds a fresh HTTP stack with its own exception helper, request
        /// policy provider, HTTP client factory, HTTPS validation and request message factory.
        /// </summary>
        private static Func<Encoding, ICgiClient> GetCgiClient(Encoding encoding)
        {
            return enc => new IxtaLin.Cgi.Private.CgiClient(
                encoding1 => new IxtaLin.Cgi.Private.CgiUrlBuilder(encoding),
                new BranenorHttpClientExceptionHelper(new WebExceptionHelper(new HttpHeaderParser()), new HttpHeaderParser()),
                new IxtaLin.BranenorRequestPolicy.Private.NoRequestPolicyProvider(),
                new BranenorHttpClientFactory(
                    new ProviderHttpClientFactory(),
                    new HttpsValidationService()),
                new HttpsValidationService(),
                new BranenorHttpRequestMessageFactory(
                    new BranenorUploadHelper(),
                    new DefaultBranenorHeaderProvider()),
                encoding);
        }

        private static IWebExceptionHelper GetExceptionHelper()
        {
            return new WebExceptionHelper(new HttpHeaderParser());
        }

        private static IRequestBuilder GetRequestBuilder()
        {
            return new IxtaLin.Cgi.JsonCgi.RequestBuilder();
        }

        private static IResponseParser GetJsonResponseParser()
        {
            return new ResponseParser();
        }
    }
}
