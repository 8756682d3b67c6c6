namespace IxtaLin.BasicDeviceInformation
{
    using System;
    using System.Text;
    using IxtaLin.BasicDeviceInformation.Private;
    using IxtaLin.Cgi;
    using IxtaLin.Cgi.JsonCgi;
    using IxtaLin.Cgi.JsonCgi.Private;
    using IxtaLin.Cgi.Private;
    using IxtaLin.Common;
    using IxtaLin.Common.Private;
    using IxtaLin.Common.Net.Private;
    using IxtaLin.BranenorRequestPolicy.Private;

    /// <summary>
    /// Provider of basic device information client instances.
    /// </summary>
    public static class BasicDeviceInformationClientProvider
    {
        /// <summary>
        /// Provides an implementation of the <see
        /// cref="IBasicDeviceInformationClient"/> interface.
        /// </summary>
        /// <param name="encoding">
        /// The encoding that is used when reading properties as strings.
        /// </param>
        /// <returns>
        /// A new instance of the <see
        /// cref="IBasicDeviceInformationClient"/> interface.
        /// </returns>
        public static IBasicDeviceInformationClient Provide(Encoding encoding = null)
        {
            // The JSON CGI client and the response parser are built independently; only the JSON
            // CGI client sees the encoding.
            var jsonCgiClient = GetJsonCgiClient(encoding);
            var responseParser = GetBasicDeviceInformationResponseParser();

            return new BasicDeviceInformationClient(
                jsonCgiClient,
                responseParser);
        }

        /// <summary>
        /// Supplier of JSON CGI clients.
        /// </summary>
        /// <param name="encoding">
        /// The encoding that is used when reading CGI results as strings.
        /// </param>
        /// <returns>
        /// A new instance of the <see cref="IJsonCgiClient"/> interface.
        /// </returns>
        private static IJsonCgiClient GetJsonCgiClient(Encoding encoding)
        {
            // A null encoding is passed through unchanged to both the JSON CGI client and the CGI
            // client it wraps.
            return new JsonCgiClient(
                GetCgiClient(encoding),
                GetRequestBuilder(),
                GetJsonResponseParser(),
                encoding);
        }

        /// <summary>
        /// Supplier of CGI clients.
        /// </summary>
        /// <param name="encoding">
        /// The encoding that is used when reading CGI results as strings.
        /// </param>
        /// <returns>
        /// A function creating new instances of the <see cref="ICgiClient"/> interface.
        /// </returns>
        private static Func<Encoding, ICgiClient> GetCgiClient(Encoding encoding)
        {
            // The returned factory ignores its own encoding argument; every CGI client it creates
            // uses the encoding captured from the outer call.
            return enc => new CgiClient(
                _ => new CgiUrlBuilder(encoding),
                new BranenorHttpClientExceptionHelper(GetExceptionHelper(), new HttpHeaderParser()),
                new NoRequestPolicyProvider(),
                new BranenorHttpClientFactory(new ProviderHttpClientFactory(), new HttpsValidationService()),
                new HttpsValidationService(),
                new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()),
                encoding);
        }

        /// <summary>
        /// Supplier of exception helpers used by CGI clients.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="IWebExceptionHelper"/> interface.
        /// </returns>
        private static IWebExceptionHelper GetExceptionHelper()
        {
            // Each call returns a fresh helper with its own header parser.
            return new WebExceptionHelper(new HttpHeaderParser());
        }

        /// <summary>
        /// Supplier of request builders used by JSON CGI clients.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="IRequestBuilder"/>
        /// interface.
        /// </returns>
        private static IRequestBuilder GetRequestBuilder()
        {
            // Qualified because both the JSON CGI and the basic device information namespaces
            // declare request builder and response parser types.
            return new Cgi.JsonCgi.RequestBuilder();
        }

        /// <summary>
        /// Supplier of JSON CGI response parsers.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="Cgi.JsonCgi.IResponseParser"/>
        /// interface.
        /// </returns>
        private static Cgi.JsonCgi.IResponseParser GetJsonResponseParser()
        {
            return new Cgi.JsonCgi.Private.ResponseParser();
        }

        /// <summary>
        /// Supplier of response parsers.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="BasicDeviceInformation.Private.IResponseParser"/>
        /// interface.
        /// </returns>
        private static BasicDeviceInformation.Private.IResponseParser GetBasicDeviceInformationResponseParser()
        {
            // The device information parser turns the deserialized property container into the
            // public result shapes.
            return new BasicDeviceInformation.Private.ResponseParser();
        }
    }
}
