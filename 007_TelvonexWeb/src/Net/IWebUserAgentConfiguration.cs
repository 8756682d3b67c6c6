/*
 * Supplies the User-Agent string; UserAgentHeaderEndpointBehavior asks for it on every outgoing
 * call.
 */
namespace Telvonex.Web.Net
{
    public interface IWebUserAgentConfiguration
    {
        string GetUserAgent();
    }
}
