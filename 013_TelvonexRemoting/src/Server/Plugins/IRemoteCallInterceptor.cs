/*
 * Server plugin hook given the HTTP context, the call context, and the target type and method of
 * an incoming call; it returns a bool asynchronously.
 */
using Telvonex.Remoting.Common;
using Microsoft.AspNetCore.Http;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Server.Plugins
{
    public interface IRemoteCallInterceptor
    {
        Task<bool> InterceptAsync(HttpContext httpContext,
                                  CallContext callContext,
                                  Type targetType,
                                  MethodInfo method);
    }
}
