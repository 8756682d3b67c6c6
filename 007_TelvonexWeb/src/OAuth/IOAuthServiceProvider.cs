/*
 * Hands out an IOAuthService for callers that run the OAuth flow.
 */
namespace Telvonex.Web.OAuth
{
    public interface IOAuthServiceProvider
    {
        IOAuthService Provide();
    }
}
