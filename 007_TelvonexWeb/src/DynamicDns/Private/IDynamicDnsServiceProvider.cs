/*
 * Provides a generated DynamicDnsServiceClient for the given token credentials.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.DynamicDns.Private
{
    internal interface IDynamicDnsServiceProvider
    {
        WebService.DynamicDnsServiceClient Provide(TokenCredentials credentials);
    }
}
