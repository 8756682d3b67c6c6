/*
 * Builds a ready image client by assembling its whole dependency graph: a CGI client with its URL
 * builder, exception helper, HTTP client and request factories, plus a request builder and a
 * response parser.
 */
namespace IxtaLin.Image
{
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using IxtaLin.Cgi.Private;
    using IxtaLin.Common.Net.Private;
    using IxtaLin.Common.Private;
    using IxtaLin.Image.Private;
    using IxtaLin.BranenorRequestPolicy.Private;

    /// <summary>
    /// Provides instances of <see cref="IImageClient" />, wired like the other clients' providers.
    /// </summary>
    [SuppressMessage("Telvonex.Analyzers", "ReferenceToPrivateAnalyzer", Justification = "Provider needs to reference implementations.")]
    public static class ImageClientProvider
    {
        /// <summary>
        /// Encoding may stay null, and the same value reaches both the URL builder and the CGI
        /// client.
        /// </summary>
        public static IImageClient Provide(Encoding encoding = null)
        {
            // Every call builds a fresh graph, so no instance is shared between the clients it
            // returns, and the URL builder factory ignores its argument.
            return new ImageClient(
                new CgiClient(
                    _ => new CgiUrlBuilder(encoding),
                    new BranenorHttpClientExceptionHelper(new WebExceptionHelper(new HttpHeaderParser()), new HttpHeaderParser()),
                    new NoRequestPolicyProvider(),
                    new BranenorHttpClientFactory(new ProviderHttpClientFactory(), new HttpsValidationService()),
                    new HttpsValidationService(),
                    new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()),
                    encoding),
                new RequestBuilder(),
                new ResponseParser());
        }
    }
}
