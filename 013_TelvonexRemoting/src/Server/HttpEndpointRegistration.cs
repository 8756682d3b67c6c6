/*
 * Describes an HTTP endpoint by its path below the base path and optional GET, POST and PUT
 * handlers that take the context and a token. It also holds an optional unsupported-content-type
 * interceptor and a flag that lifts the body size limit.
 */
using System;
using System.Net.ServerSentEvents;
using System.Threading.Channels;
using Microsoft.AspNetCore.Http;
using Telvonex.Remoting.Server.Plugins;

namespace Telvonex.Remoting.Server
{
   public class HttpEndpointRegistration : EndpointRegistration
   {
      private string relativePath;

      public string RelativePath
      {
         get => relativePath;
         // Strips at most one slash from each end: "/files/" stores "files" and "//files" stores
         // "/files". A null value throws.
         set
         {
            var str = value;
            if (str.StartsWith('/'))
            {
               str = str.Substring(1);
            }
            if (str.EndsWith('/'))
            {
               str = str[..^1];
            }
            relativePath = str;
         }
      }

      public Func<HttpContext, CancellationToken, Task>? HttpGetAction { get; set; }

      public Func<HttpContext, CancellationToken, Task>? HttpPostAction { get; set; }

      public Func<HttpContext, CancellationToken, Task>? HttpPutAction { get; set; }

      public IUnsupportedContentTypeInterceptor? UnsupportedContentTypeInterceptor { get; set; }

      public bool UnlimitedRequestBodySize { get; set; }
   }
}
