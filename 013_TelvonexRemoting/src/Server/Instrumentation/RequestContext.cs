/*
 * Per-request holder that links the HTTP context with the tracing activity started for it, if any.
 */
using System.Diagnostics;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server.Instrumentation;

internal class RequestContext
{
    public HttpContext? HttpContext { get; set; }
    [CanBeNull]
    public Activity? Activity { get; set; }
} // class
