/*
 * Assembles a zip stream client from a parameter client, a CGI client, the request builder and the
 * response parser. The same optional text encoding is passed to both clients. The CGI client is
 * wired with a URL builder, an HTTP exception helper, a no-policy request provider, an HTTP client
 * factory, HTTPS validation and a request message factory, and each call to Provide builds it
 * anew.
 */
using System.Text;
using Telvonex.Core;
using IxtaLin.Cgi;
using IxtaLin.Cgi.Private;
using IxtaLin.Common;
using IxtaLin.Common.Net;
using IxtaLin.Common.Net.Private;
using IxtaLin.Common.Private;
using IxtaLin.Param;
using IxtaLin.BranenorRequestPolicy.Private;
using IxtaLin.ZipStream.Private;

namespace IxtaLin.ZipStream
{
	public static class ZipStreamClientProvider
	{
		public static IZipStreamClient Provide(Encoding encoding = null)
		{
			return new Private.ZipStreamClient(
				GetParamClient(encoding),
				GetCgiClient(encoding),
				new RequestBuilder(),
				new ResponseParser());
		}

		private static ICgiClient GetCgiClient(Encoding encoding)
		{
            // The URL builder factory ignores its argument and always uses the given encoding,
            // which is passed on as is even when null.
            return new CgiClient(
                _ => new CgiUrlBuilder(encoding),
                new BranenorHttpClientExceptionHelper(new WebExceptionHelper(new HttpHeaderParser()),
                    new HttpHeaderParser()),
                new NoRequestPolicyProvider(),
				new BranenorHttpClientFactory(
					new ProviderHttpClientFactory(),
					new HttpsValidationService()),
				new HttpsValidationService(),
				new BranenorHttpRequestMessageFactory(new BranenorUploadHelper(), new DefaultBranenorHeaderProvider()),
				encoding);
		}

		private static IParamClient GetParamClient(Encoding encoding)
		{
			return ParamClientProvider.Provide(encoding);
		}

		private static IWebExceptionHelper GetExceptionHelper()
		{
			return new WebExceptionHelper(new HttpHeaderParser());
		}
	}
}
