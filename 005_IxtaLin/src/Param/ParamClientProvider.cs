namespace IxtaLin.Param
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using IxtaLin.Cgi;
    using IxtaLin.Cgi.Private;
    using IxtaLin.Common;
    using IxtaLin.Common.Net.Private;
    using IxtaLin.Common.Private;
    using IxtaLin.Param.Private;
    using IxtaLin.BranenorRequestPolicy.Private;
    using Parameter = Telvonex.Core.Contracts.Parameter;

    /// <summary>
    /// Provides instances of <see cref="IParamClient" />.
    /// </summary>
    [SuppressMessage("Telvonex.Analyzers", "ReferenceToPrivateAnalyzer", Justification = "Provider needs to reference implementations.")]
    public static class ParamClientProvider
    {
        /// <summary>
        /// Get a <see cref="IParamClient" /> using the given encoding.
        /// </summary>
        /// <param name="encoding">The encoding.</param>
        /// <returns>An <see cref="IParamClient" />.</returns>
        public static IParamClient Provide(Encoding encoding = null)
        {
            // The encoding may be null and is passed through unchanged to the URL builder and the
            // CGI client.
            var cgiClient = GetCgiClient(encoding);
            return new ParamClient(cgiClient, new ResponseParser(), new RequestBuilder());
        }

        /// <summary>
        /// Gets the cgiClient that can vary based on encoding.
        /// </summary>
        /// <param name="encoding">The encoding.</param>
        /// <returns>The cgi client.</returns>
        private static Func<Encoding, ICgiClient> GetCgiClient(Encoding encoding)
        {
            // Returns a factory, not a client, so ParamClient can create a CGI client on demand.
            // The enc argument is ignored; the encoding captured from Provide is used every time.
            // Each call builds a new set of helpers.
            return enc => new CgiClient(
                _ => new CgiUrlBuilder(encoding),
                new BranenorHttpClientExceptionHelper(new WebExceptionHelper(new HttpHeaderParser()), new HttpHeaderParser()),
                new NoRequestPolicyProvider(),
                new BranenorHttpClientFactory(new ProviderHttpClientFactory(), new HttpsValidationService()),
                new HttpsValidationService(),
                new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()),
                encoding);
        }

        /// <summary>
        /// Gets a helper for extracting information from <see cref="System.Net.WebException" />s.
        /// </summary>
        /// <returns>An instance of <see cref="IWebExceptionHelper"/>.</returns>
        private static IWebExceptionHelper GetExceptionHelper()
        {
            return new WebExceptionHelper(new HttpHeaderParser());
        }
    }
}
