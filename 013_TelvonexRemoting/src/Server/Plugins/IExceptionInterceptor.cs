/*
 * Maps an exception thrown by a method to the exception to use instead.
 */
using System;
using System.Reflection;

namespace Telvonex.Remoting.Server.Plugins
{
    public interface IExceptionInterceptor
    {
        Exception Intercept(MethodInfo methodInfo, Exception exception);
    }
}
