/*
 * Builds a fresh application client on each call by wiring the parameter builder, response parser
 * and a CGI client together with its URL builder, exception helper, request policy, HTTP client
 * factory, HTTPS validation and request message factory. The given encoding, null by default,
 * reaches both the URL builder and the CGI client.
 */
using System.Text;

using IxtaLin.Applications.Private;
using IxtaLin.Cgi.Private;
using IxtaLin.Common.Net.Private;
using IxtaLin.Common.Private;
using IxtaLin.BranenorRequestPolicy.Private;

namespace IxtaLin.Applications
{
    public class ApplicationClientProvider : IApplicationClientProvider
    {
        public IApplicationClient Provide(Encoding encoding = default)
        {
            return new ApplicationClient(
                new ParameterBuilder(),
                new ResponseParser(),
                new CgiClient(
                    _ => new CgiUrlBuilder(encoding),
                    new BranenorHttpClientExceptionHelper(new WebExceptionHelper(new HttpHeaderParser()), new HttpHeaderParser()),
                    new NoRequestPolicyProvider(),
                    new BranenorHttpClientFactory(new ProviderHttpClientFactory(), new HttpsValidationService()),
                    new HttpsValidationService(),
                    new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()),
                    encoding));
        }
    }
}
