/*
 * Returns a SiteServiceClient for the given token credentials.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Private
{
    internal interface ISiteServiceClientProvider
    {
        WebService.SiteServiceClient Provide(TokenCredentials credentials);
    }
}
