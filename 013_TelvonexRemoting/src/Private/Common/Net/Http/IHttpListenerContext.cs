/*
 * Read-only view of one HTTP exchange. It exposes the request headers, URI, method, protocol
 * version and content length, plus the response status code and content length, with both lengths
 * given in bytes.
 */
using System;
using System.Net;
using System.Security.Authentication;

namespace Telvonex.Remoting.Private.Common.Net.Http
{   
    public interface IHttpListenerContext 
    {
        WebHeaderCollection RequestHeaders { get; }
        Uri RequestUri { get; } 
        string RequestMethod { get; } 
        Version RequestProtocolVersion { get; }
        long RequestContentLengthInBytes { get; }

        int ResponseStatusCode { get; }
        long ResponseContentLengthInBytes { get; }
    }
}
