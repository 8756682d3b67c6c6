/*
 * Builds a ready-to-use OAuth service by wiring its signing and credentials components together by
 * hand.
 */
using Telvonex.Web.Net.Private;
using Telvonex.Web.OAuth.Private;
using Telvonex.Web.WebService.ExceptionHandling;

namespace Telvonex.Web.OAuth
{
    public class OAuthServiceProvider: IOAuthServiceProvider
    {
        public IOAuthService Provide()
        {
            // Each call to Provide creates a new object graph, so no component is shared between
            // calls. Two separate OAuthUrlService instances are created here.
            return new OAuthService(
                new SigningService(
                    new TimeStampGenerator(),
                    new NonceGenerator(),
                    new OAuthUrlService(),
                    new SignatureService(new OAuthUrlService())
                ),
                new CredentialsService(
                    new WebTaskClient(new HttpTaskClient(), new WebExceptionParser(), new Net.DefaultWebUserAgentConfiguration()),
                    new UrlService()
                )
            );
        }
    }
}
