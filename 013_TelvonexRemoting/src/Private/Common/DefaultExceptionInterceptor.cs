/*
 * Implements the exception interceptor as a pass-through that returns each exception unchanged.
 */
using Telvonex.Remoting.Plugins;
using System;
using System.Reflection;

namespace Telvonex.Remoting.Private.Common
{
    class DefaultExceptionInterceptor : IExceptionInterceptor
    {
        public Exception Intercept(Exception exception) => exception;

        /// <summary>
        /// The method info is ignored here.
        /// </summary>
        public Exception Intercept(MethodInfo methodInfo, Exception exception) => exception;
    }
}
