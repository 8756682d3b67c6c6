/*
 * Abstracts an incoming HTTP request as its method, query, body stream and a cancellation token
 * for the request.
 */
using Microsoft.AspNetCore.Http;
using System.IO;
using System.Threading;

namespace Telvonex.Remoting.Server.Private
{
    internal interface IHttpRequest
    {
        string HttpMethod { get; }
        IQueryCollection Query { get; }
        QueryString QueryString { get; }

        Stream Body { get; }

        CancellationToken RequestCancelled { get; }
    }
}
