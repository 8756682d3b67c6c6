/*
 * Receives the method, the response time and, when there is one, the exception of a finished call.
 */
using JetBrains.Annotations;
using System;
using System.Reflection;

namespace Telvonex.Remoting.Server.Plugins
{
    public interface ICallResultInterceptor
    {
        void Intercept(MethodInfo method, TimeSpan responseTime, [CanBeNull] Exception exception);
    }
}
