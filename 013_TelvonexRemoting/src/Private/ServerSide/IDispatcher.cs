/*
 * Dispatches a method call with its call context and returns a typed task.
 */
using Telvonex.Remoting.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ServerSide 
{
    interface IDispatcher
    {
        Task<T> CallAsync<T>(MethodCall methodCall, CallContext context);
    }
}
