/*
 * Pairs an HttpListener with the ServiceOptions it serves; both are fixed at construction, as the
 * setters are private.
 */
using System.Net;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common.Net.Http;

internal class WebService
{
    public WebService(HttpListener webServer, ServiceOptions serviceOptions)
    {
        WebServer = webServer;
        ServiceOptions = serviceOptions;
    }

    public HttpListener WebServer { get; private set; }
    public ServiceOptions ServiceOptions { get; private set; }
}
