/*
 * Ignores the method, response time, parameter info and exception it is given; every call returns
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection
{
  internal class DefaultCallResultInterceptor : ICallResultInterceptor
  {
    public void Intercept(MethodInfo method, int responseTime, IDictionary<string, int> paramInfo, Exception exception)
    {

    }
  }
}
