/*
 * Declares an invoker that runs a method call with its context on an instance fetched from the
 * given provider delegate.
 */
namespace Telvonex.Remoting.Private.ServerSide.Private
{
    using Telvonex.Remoting.Common;
    using System;
    using System.Threading.Tasks;

    internal interface IServiceProxy
    {
        Task<T> CallAsync<T>(MethodCall methodCall, CallContext context, Func<Object> instanceProvider);
    }
}
