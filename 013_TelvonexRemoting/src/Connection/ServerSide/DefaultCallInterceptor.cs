/*
 * Default call interceptor that does nothing with the target type or method it is given.
 */
using Telvonex.Remoting.Plugins;
using System;
using System.Reflection;

namespace Telvonex.Remoting.Connection.ServerSide
{
    class DefaultCallInterceptor: IRemoteCallInterceptor
    {
        public void Intercept(Type targetType, MethodInfo method)
        {

        }
    }
}
