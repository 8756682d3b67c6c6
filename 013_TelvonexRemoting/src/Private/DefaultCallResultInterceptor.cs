/*
 * Implements ICallResultInterceptor with an empty Intercept, so the method, response time,
 * parameter summary and exception it receives are discarded.
 */
using Telvonex.Remoting.Plugins;
using System;
using System.Collections.Generic;
using System.Reflection;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private
{
    internal class DefaultCallResultInterceptor : ICallResultInterceptor
    {
        public void Intercept(MethodInfo method, int responseTime, IDictionary<string, int> paramInfo, Exception exception)
        {
        }
    }
}
