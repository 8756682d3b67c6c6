using System.Net;

namespace Telvonex.MediaStreaming.Private;

/// <summary>
/// The machine's proxy settings as .NET reads them (environment variables on Linux).
/// </summary>
internal class WebProxyProvider : IWebProxyProvider
{
    public IWebProxy? GetWebProxy() => System.Net.Http.HttpClient.DefaultProxy;
}
