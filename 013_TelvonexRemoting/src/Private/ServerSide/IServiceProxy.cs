/*
 * Invokes a method call with its context on an instance obtained from the given provider delegate.
 */
using Telvonex.Remoting.Common;
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ServerSide 
{
    interface IServiceProxy
    {
        Task<T> CallAsync<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider);
    }
}
