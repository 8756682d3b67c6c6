/*
 * Captures the parts of a request that remoting code reads: the method, the parsed query, the raw
 * query string, the body stream and the abort token. One constructor reads them from an
 * HttpContext. The other takes them directly, so a request can be built without a context.
 */
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server.Private
{
   internal class DefaultHttpRequest : IHttpRequest
   {
      public DefaultHttpRequest(HttpContext httpContext)
      {
         HttpMethod = httpContext.Request.Method;
         Query = httpContext.Request.Query;
         QueryString = httpContext.Request.QueryString;
         Body = httpContext.Request.Body;
         RequestCancelled = httpContext.RequestAborted;
      }

      public DefaultHttpRequest(string httpMethod, IQueryCollection query, QueryString queryString, Stream body, CancellationToken requestCancelled)
      {
         HttpMethod = httpMethod;
         Query = query;
         QueryString = queryString;
         Body = body;
         RequestCancelled = requestCancelled;
      }

      public string HttpMethod { get; }

      public IQueryCollection Query { get; }

      public QueryString QueryString { get; }

      public Stream Body { get; }

      public CancellationToken RequestCancelled { get; }

      public override string ToString()
         => $"{HttpMethod} {QueryString} ({(Body.CanSeek ? $"{Body.Length} bytes" : "unknown length")})";
   }
}
