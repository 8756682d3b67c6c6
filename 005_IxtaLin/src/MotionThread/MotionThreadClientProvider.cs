/*
 * Builds a motion thread client whose CgiClient is assembled by hand, using
 * NoRequestPolicyProvider and fresh helper instances on every call.
 */
using IxtaLin.Cgi;
using IxtaLin.Cgi.Private;
using IxtaLin.Common.Net.Private;
using IxtaLin.Common.Private;
using IxtaLin.BranenorRequestPolicy.Private;
using System.Text;

namespace IxtaLin.MotionThread
{
    public static class MotionThreadClientProvider
    {
        public static IMotionThreadClient Provide(Encoding encoding = null)
        {
            return new MotionThreadClient(GetCgiClient(encoding));
        }

        private static ICgiClient GetCgiClient(Encoding encoding)
        {
            // The encoding, which may be null, goes to both CgiUrlBuilder and CgiClient. The
            // factory lambda ignores its argument and creates a new CgiUrlBuilder each time it
            // runs.
            return new CgiClient(_ => new CgiUrlBuilder(encoding), new BranenorHttpClientExceptionHelper(
                new WebExceptionHelper(new HttpHeaderParser()), new HttpHeaderParser()), new NoRequestPolicyProvider(), new BranenorHttpClientFactory(new ProviderHttpClientFactory(), new HttpsValidationService()), new HttpsValidationService(), new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()), encoding);
        }
    }
}
