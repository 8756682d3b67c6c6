/*
 * Implements IRemoteCallInterceptor with an empty Intercept, so the target type and method it
 * receives are ignored.
 */
using Telvonex.Remoting.Plugins;
using System;
using System.Reflection;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide
{
    internal class DefaultCallInterceptor : IRemoteCallInterceptor
    {
        public void Intercept(Type targetType, MethodInfo method)
        {
        }
    }
}
