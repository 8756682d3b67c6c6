/*
 * Takes over a failed Negotiate authentication only when the handler rejected it as "Unsupported"
 * and the client's token carries the NTLM signature. Such a request is logged with the client
 * address and any forwarded-for header. It is then answered with 401 and a JSON body holding the
 * exception type and message, and marked handled. Every other failure returns untouched and keeps
 * its default handling.
 */
using System.Security.Authentication;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server.Private
{
   internal static class NegotiateAuthenticationFailedHandler
   {
      private const string NegotiatePrefix = "Negotiate ";
      private static readonly byte[] NtlmSignature = "NTLMSSP\0"u8.ToArray();

      public static async Task HandleAsync(AuthenticationFailedContext context)
      {
         if (context.Exception is not AuthenticationFailureException
            || context.Exception.Message != "Unsupported"
            || !IsNtlmToken(context.Request.Headers.Authorization.ToString()))
         {
            return;
         }

         var forwardedFor = context.Request.Headers["X-Forwarded-For"];
         var remoteIp = context.HttpContext.Connection.RemoteIpAddress?.ToString();
         // With no forwarded header this is only the remote address, which is empty when the
         // connection reports none.
         var clientInfo = string.IsNullOrEmpty(forwardedFor)
            ? remoteIp
            : $"{remoteIp} forwarded for '{forwardedFor}'";

         Log.Warn($"Rejected NTLM authentication from {clientInfo}. The server does not accept NTLM and the client did not use Kerberos.");

         var ex = new NtlmAuthenticationRejectedException("The server does not accept NTLM authentication and the client could not authenticate with Kerberos.");
         context.Response.StatusCode = StatusCodes.Status401Unauthorized;
         await context.Response.WriteAsJsonAsync(ex.ToErrorResponse(), context.HttpContext.RequestAborted);
         // Marks the response handled so no further processing runs for this request.
         context.HandleResponse();
      }

      internal static bool IsNtlmToken(string? authorizationHeader)
      {
         if (authorizationHeader == null || !authorizationHeader.StartsWith(NegotiatePrefix, StringComparison.OrdinalIgnoreCase))
         {
            return false;
         }

         try
         {
            // A blank token decodes to no bytes and so returns false. Malformed base64 is caught
            // below.
            var tokenBytes = Convert.FromBase64String(authorizationHeader[NegotiatePrefix.Length..].Trim());
            // The whole decoded buffer is searched, so the signature matches at any offset.
            return tokenBytes.AsSpan().IndexOf(NtlmSignature) >= 0;
         }
         catch (FormatException)
         {
            return false;
         }
      }
   }
}
