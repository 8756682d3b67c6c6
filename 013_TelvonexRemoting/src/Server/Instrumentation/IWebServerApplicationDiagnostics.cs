/*
 * Diagnostic hooks called with the RequestContext at the start and at the end of a request.
 */
using Telvonex.Remoting.Server.Private;

namespace Telvonex.Remoting.Server.Instrumentation
{
    internal interface IWebServerApplicationDiagnostics
    {
        void OnRequestBegin(RequestContext requestContext);

        void OnRequestEnd(RequestContext requestContext);
    }
}
