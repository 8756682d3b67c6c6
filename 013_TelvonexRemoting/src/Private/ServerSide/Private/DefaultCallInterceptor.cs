using System;
using System.Reflection;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Private.ServerSide.Private
{
    /// <summary>
    /// Default (empty) implementation of the call interceptor
    /// </summary>
    class DefaultCallInterceptor : IRemoteCallInterceptor
    {
        /// <summary>
        /// Accepts every call without checking or changing it.
        /// </summary>
        public void Intercept(Type targetType, MethodInfo method)
        {
            //this is, by design, doing nothing
        }
    }
}
