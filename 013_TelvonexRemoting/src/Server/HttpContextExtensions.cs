/*
 * Ends a request with 401 Unauthorized, offers Negotiate, Basic and Bearer challenges in
 * WWW-Authenticate, then completes the response so nothing more is written.
 */
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server
{
   public static class HttpContextExtensions
   {
      public static async Task Respond401UnauthorizedAsync(this HttpContext context)
      {
         context.Response.StatusCode = StatusCodes.Status401Unauthorized;
         context.Response.Headers.WWWAuthenticate = new[] { "Negotiate", "Basic realm=\"RALNONO\"", "Bearer" };
         await context.Response.CompleteAsync();
      }
   }
}
