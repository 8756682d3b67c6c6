/*
 * Receives a RequestContext at request begin and at request end.
 */
namespace Telvonex.Remoting.Private.Common.Net.Http 
{
    interface IWebServerApplicationDiagnostics
    {
        void OnRequestBegin(RequestContext requestContext);
        void OnRequestEnd(RequestContext requestContext);
    }
}
